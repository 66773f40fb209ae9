/*
 * Runs the post-processing example's scenes through their own command lines and checks the
 * results: the material factory's caching and disposal, and the wheel's motion value driven by the
 * arrow keys.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The post-processing kit's pieces, in their own modes of the example.
public class KitTests
{
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Each test gets a new instance and so its own captured console.
    /// </summary>
    public KitTests() => Console.SetOut(log);

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
    {
        var scene = Scene.PostFX();
        foreach (var line in new[] { "include Hidden/PostFX/Bloom", "include Plain", "get Hidden/PostFX/Bloom", "get Hidden/PostFX/Bloom", "get Plain",
            "get Hidden/Missing", "dispose", "get Hidden/PostFX/Bloom" })
            scene.Do(line);
        // A repeated get returns the cached material, and a missing shader throws. Dispose
        // destroys every material and empties the cache, so the next get builds a new one.
        Assert.Equal("PostFX - Bloom (a new instance)\nPostFX - Bloom (the same instance)\nPostFX - Plain (a new instance)\n"
            + "ArgumentException: Shader not found (Hidden/Missing)\nPostFX - Bloom destroyed\nPostFX - Plain destroyed\nPostFX - Bloom (a new instance)\n", log.ToString());
    }

    [Fact]
    public void WheelSpinsWithTheKeysAndDrivesTheMotionBlur()
    {
        var scene = Scene.Wheel();
        int motion = Shader.PropertyToID("_MotionAmount");
        scene.Do("press UpArrow");
        scene.Do("wait 1");
        // With UpArrow held, the motion value is about 0.1 after 1 s and exactly 0.25 after 3 s.
        // With DownArrow held for 1 s it falls to about 0.2.
        Assert.Equal(0.1f, scene.wheel.material.GetFloat(motion), 2);
        scene.Do("wait 2");
        Assert.Equal(0.25f, scene.wheel.material.GetFloat(motion));
        scene.Do("release UpArrow");
        scene.Do("press DownArrow");
        scene.Do("wait 1");
        Assert.Equal(0.2f, scene.wheel.material.GetFloat(motion), 2);
    }
}
