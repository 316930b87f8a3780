/// <summary>
/// Every field is static and shared by the whole process. The values here are first-run defaults.
/// </summary>
public class SaveData
{
    //clear level
    public static int bestLevel = 1;
    //chip
    public static int gold = 100;
    //chip get chance min
    public static int minGoldChance = 1;
    //chip get chance max
    public static int maxGoldChance = 100;
    //action option reset level
    public static int resetLevel = 1;
    //action option hint level
    public static int hintLevel = 1;

    //action option reset max remain
    public static int resetRemain = 20;
    //action option hint max remain
    public static int hintRemain = 20;



    //day view count
    public static int dayViewCount = 0;
    //today number, days since DateTime.MinValue
    public static int dayBefore;


    //ad Block
    public static bool resetAd = true;
    public static bool hintAd = true;
    public static bool bannerAd = true;
}
