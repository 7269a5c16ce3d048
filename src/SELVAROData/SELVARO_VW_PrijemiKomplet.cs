namespace SELVAROData
{
    /// <summary>
    /// One row of the receipts view: the expected and the received quantity of an item.
    /// </summary>
    public class SELVARO_VW_PrijemiKomplet
    {
        public int prijem { get; set; }
        public string artikalno { get; set; }
        public string artikal { get; set; }
        public decimal kolicina { get; set; }
        public decimal primljeno { get; set; }
    }
}
