namespace SELVAROData.SELVAROArtikli
{
    /// <summary>
    /// One article's declaration as the label printers read it; they fill in barkod and
    /// odstampana.
    /// </summary>
    public class DeklaracijaData
    {
        public int tipID { get; set; }
        public int brojKopija { get; set; }
        public string barkodstr { get; set; }
        public byte[] barkod { get; set; }
        public bool deljena { get; set; }
        public bool odstampana { get; set; }
        public string artikal { get; set; }
        public string artikalno { get; set; }
        public string brojPolice { get; set; }
        public string brojPolice2 { get; set; }
        public string primena { get; set; }
        public string proizvodjac { get; set; }
        public string zemlja { get; set; }
    }
}
