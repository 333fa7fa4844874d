// Stand-in for DllClass, the TOP-OS2X weighing display's native library wrapper: no display
// here, so it keeps the callback and reports success for open, zero and tare; after zero or tare
// the display reports a stable 0 through the callback.
public static class DllClass
{
    public delegate void IS1Info(string status, string sign, string weight, string fUnit, int flag);

    public static IS1Info Callback;

    public static void __SetCallBackFunc(string name, IS1Info callback)
    {
        Callback = callback;
    }

    public static bool __Open(string com, int baud)
    {
        return true;
    }

    public static bool __Zero(string posNo)
    {
        Callback?.Invoke("S", "", "0.000", "kg", 0);
        return true;
    }

    public static bool __Tare(string posNo)
    {
        Callback?.Invoke("S", "", "0.000", "kg", 0);
        return true;
    }
}
