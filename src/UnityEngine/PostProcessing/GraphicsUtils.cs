namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        // Destroys an object that the post-processing code made, such as a cached material.
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
