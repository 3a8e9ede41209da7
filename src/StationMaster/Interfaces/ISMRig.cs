namespace StationMaster.Interfaces
{
    /// <summary>
    /// The rig control that FLRigAPI, HamLibCtl and OmniRigAPI offer; SetFreqHz takes kHz, GetFreqHz gives Hz.
    /// </summary>
    public interface ISMRig
    {
        void SetPTT(bool state);
        void Stop();
        void Start();
        string GetStatus();
        int GetSMeterA();
        int GetSMeterB();
        string GetName();
        int GetFreqHz();
        int GetPowerSetting();
        bool RigAlive();
        void SetFreqHz(double freq);
        void SetMode(string mode);
        bool GetPTTDown();
        string GetMode();
    }
}
