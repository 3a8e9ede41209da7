namespace StationMaster.Interfaces
{
    /// <summary>
    /// The rig control that FLRigAPI, HamLibCtl and OmniRigAPI offer; SetFreqKHz takes kHz, GetFreqHz gives Hz.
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
        void SetFreqKHz(double freq);
        void SetMode(string mode);
        bool GetPTTDown();
        string GetMode();
    }
}
