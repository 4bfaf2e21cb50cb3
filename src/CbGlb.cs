public static class CbGlb
{
    public enum Layers
    {
        // The layer the mesh cameras draw; the other meshes under the "Shapes" root use it too.
        Shapes = 11
    }
}
