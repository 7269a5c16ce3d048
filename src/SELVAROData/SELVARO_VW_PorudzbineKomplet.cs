namespace SELVAROData
{
    /// <summary>
    /// One row of the orders view: an order's item with its quantity, mass and the customer's language.
    /// </summary>
    public class SELVARO_VW_PorudzbineKomplet
    {
        public int porudzbina { get; set; }
        public string artikalno { get; set; }
        public string artikal { get; set; }
        public decimal kolicina { get; set; }
        public decimal? masa { get; set; }
        public string kodJezika { get; set; }
    }
}
