// Stand-in for KCCallbackHandler (the Kamcord SDK's listener): remembers whether the Kamcord view has closed.
public class KCCallbackHandler
{
    static bool viewDidDisappear;

    public static void setViewDidDisappear(bool value)
    {
        viewDidDisappear = value;
    }

    public static bool isViewDidDisappear()
    {
        return viewDidDisappear;
    }

    // Called by Kamcord when its view closes.
    public void KamcordViewDidDisappear()
    {
        viewDidDisappear = true;
    }
}
