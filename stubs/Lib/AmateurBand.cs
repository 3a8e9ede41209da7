// Replacement for AmateurBandLib (amateur band lookup by frequency), from the IARU/ITU allocations of all three regions.
namespace AmateurBandLib
{
    public class AmateurBand
    {
        public string Name { get; }
        private readonly long lowerHz;
        private readonly long upperHz;

        private AmateurBand(string name, long lowerHz, long upperHz)
        {
            Name = name;
            this.lowerHz = lowerHz;
            this.upperHz = upperHz;
        }

        private static readonly AmateurBand[] Bands =
        {
            new AmateurBand("2200m", 135_700, 137_800),
            new AmateurBand("630m", 472_000, 479_000),
            new AmateurBand("160m", 1_800_000, 2_000_000),
            new AmateurBand("80m", 3_500_000, 4_000_000),
            new AmateurBand("60m", 5_250_000, 5_450_000),
            new AmateurBand("40m", 7_000_000, 7_300_000),
            new AmateurBand("30m", 10_100_000, 10_150_000),
            new AmateurBand("20m", 14_000_000, 14_350_000),
            new AmateurBand("17m", 18_068_000, 18_168_000),
            new AmateurBand("15m", 21_000_000, 21_450_000),
            new AmateurBand("12m", 24_890_000, 24_990_000),
            new AmateurBand("10m", 28_000_000, 29_700_000),
            new AmateurBand("6m", 50_000_000, 54_000_000),
            new AmateurBand("4m", 70_000_000, 70_500_000),
            new AmateurBand("2m", 144_000_000, 148_000_000),
            new AmateurBand("1.25m", 219_000_000, 225_000_000),
            new AmateurBand("70cm", 420_000_000, 450_000_000),
            new AmateurBand("33cm", 902_000_000, 928_000_000),
            new AmateurBand("23cm", 1_240_000_000, 1_300_000_000),
            new AmateurBand("13cm", 2_300_000_000, 2_450_000_000),
            new AmateurBand("9cm", 3_300_000_000, 3_500_000_000),
            new AmateurBand("6cm", 5_650_000_000, 5_925_000_000),
            new AmateurBand("3cm", 10_000_000_000, 10_500_000_000),
            new AmateurBand("1.25cm", 24_000_000_000, 24_250_000_000),
            new AmateurBand("6mm", 47_000_000_000, 47_200_000_000),
            new AmateurBand("4mm", 75_500_000_000, 81_500_000_000),
            new AmateurBand("2.5mm", 122_250_000_000, 123_000_000_000),
            new AmateurBand("2mm", 134_000_000_000, 149_000_000_000),
            new AmateurBand("1mm", 241_000_000_000, 250_000_000_000),
        };

        /// <summary>The band holding the frequency (edges included), or null outside every band.</summary>
        public static AmateurBand FromHz(long hz) => Bands.FirstOrDefault(b => hz >= b.lowerHz && hz <= b.upperHz);
    }
}
