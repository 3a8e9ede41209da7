// Stand-in for the OmniRig COM server (Interop.OmniRig): two rigs held in memory, no radio behind them.
namespace OmniRig
{
    public enum RigParamX
    {
        PM_FREQA = 0x4,
        PM_FREQB = 0x8,
        PM_RX = 0x200000,
        PM_TX = 0x400000,
        PM_CW_U = 0x800000,
        PM_CW_L = 0x1000000,
        PM_SSB_U = 0x2000000,
        PM_SSB_L = 0x4000000,
        PM_DIG_U = 0x8000000,
        PM_DIG_L = 0x10000000,
        PM_AM = 0x20000000,
        PM_FM = 0x40000000,
    }

    public delegate void IOmniRigXEvents_CustomReplyEventHandler(int RigNumber, object Command, object Reply);

    public delegate void IOmniRigXEvents_ParamsChangeEventHandler(int RigNumber, int Params);

    public class OmniRigX
    {
        public RigX Rig1 { get; }
        public RigX Rig2 { get; }

        public event IOmniRigXEvents_CustomReplyEventHandler CustomReply;
        public event IOmniRigXEvents_ParamsChangeEventHandler ParamsChange;

        public OmniRigX()
        {
            Rig1 = new RigX(this, 1);
            Rig2 = new RigX(this, 2);
        }

        internal void OnCustomReply(int rigNumber, object command, object reply) => CustomReply?.Invoke(rigNumber, command, reply);

        internal void OnParamsChange(int rigNumber, RigParamX changed) => ParamsChange?.Invoke(rigNumber, (int)changed);
    }

    /// <summary>One rig, starting on 14.074 MHz USB in receive; it always works simplex on VFO A.</summary>
    public class RigX
    {
        private readonly OmniRigX engine;
        private readonly int number;
        private int freqA = 14074000;
        private int freqB = 14074000;
        private RigParamX mode = RigParamX.PM_SSB_U;
        private RigParamX tx = RigParamX.PM_RX;

        internal RigX(OmniRigX engine, int number)
        {
            this.engine = engine;
            this.number = number;
        }

        /// <summary>
        /// Fixed text in this stub; OmniRig gives the rig model chosen in its settings.
        /// </summary>
        public string RigType => "Stand-in";

        public int FreqA
        {
            get => freqA;
            // Each setter stores the value and raises ParamsChange at once, before returning,
            // whereas OmniRig sends the command to the radio and reports the change only after
            // reading it back.
            set { freqA = value; engine.OnParamsChange(number, RigParamX.PM_FREQA); }
        }

        public int FreqB
        {
            get => freqB;
            set { freqB = value; engine.OnParamsChange(number, RigParamX.PM_FREQB); }
        }

        public RigParamX Mode
        {
            get => mode;
            set { mode = value; engine.OnParamsChange(number, value); }
        }

        public RigParamX Tx
        {
            get => tx;
            set { tx = value; engine.OnParamsChange(number, value); }
        }

        public int GetRxFrequency() => freqA;

        public int GetTxFrequency() => freqA;

        public void SetSimplexMode(int Freq)
        {
            freqA = Freq;
            freqB = Freq;
            engine.OnParamsChange(number, RigParamX.PM_FREQA | RigParamX.PM_FREQB);
        }

        /// <summary>No radio answers, so the reply carries no data.</summary>
        public void SendCustomCommand(object Command, int ReplyLength, object ReplyEnd) => engine.OnCustomReply(number, Command, new byte[0]);
    }
}
