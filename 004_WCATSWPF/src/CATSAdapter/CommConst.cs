namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Constants the adapters' requests share: the starting size of a FlatBuffers builder (it
    /// grows as needed), as the other requests start theirs.
    /// </summary>
    public static class CommConst
    {
        public const int G_INIT_BUFFER_SIZE = 1024;
    }
}
