namespace SELVAROData
{
    /// <summary>
    /// Declaration printing settings; off unless the program sets them.
    /// </summary>
    public static class Preferences
    {
        public static bool lblSBPLPrinting { get; set; }
        public static bool LblSpoolRegulation { get; set; }
    }
}
