/*
 * Pairs a declaration with a copy count for one print request.
 */
using SELVAROData.SELVAROArtikli;
using System;

namespace GalriDex.Prijem {
    public class DeklaracijaPrintJob {
        public DeklaracijaData deklaracija { get; set; }
        public Int16 copies { get; set; }
    }
}
