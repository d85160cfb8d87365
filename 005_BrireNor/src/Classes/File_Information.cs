namespace BrireNor.Classes
{
    /// <summary>
    /// File counters shared by the presenter and the model: the files still pending (Filecnt),
    /// the MSG/OLK files found when a folder was added (AddFolderFileCnt) and the files done.
    /// </summary>
    public static class File_Information
    {
        public static int Filecnt = 0;
        public static int AddFolderFileCnt = 0;
        public static int done = 0;
    }
}
