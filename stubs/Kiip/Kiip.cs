// Stand-in for the Kiip SDK (rewards for in-game moments): nobody is signed in, so a saved moment earns no reward.
public class Kiip
{
    public static void saveMoment(string momentId)
    {
    }
}
