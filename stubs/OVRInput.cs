// Stand-in for the Oculus input API (OVRInput): the index trigger axis, whose value the host sets in
// place of the controller. Buttons, thumbsticks, touch, haptics and tracking are left out.
using System.Collections.Generic;

public static class OVRInput
{
    public enum Axis1D { PrimaryIndexTrigger }

    public enum Controller { Active }

    static readonly Dictionary<Axis1D, float> axes = new Dictionary<Axis1D, float>();

    public static float Get(Axis1D axis, Controller controller) => axes.TryGetValue(axis, out var value) ? value : 0;

    // For the host: the controller's reading.
    public static void Set(Axis1D axis, float value) => axes[axis] = value;
}
