/*
 * Static link strings: two fb page links and two Play Store pages; the fields are public and not
 * readonly, so other code may reassign them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHyperlinks {

    #region Define Links
    public static string LinkFanpageDrabeVia = "fb://page/ExampleStudioGames";
    public static string LinkFanpageGame = "fb://page/000000000000000";
    public static string LinkRateUs = "http://play.google.com/store/apps/details?id=com.example.spaceshooter";
    public static string LinkMoreGames = "http://play.google.com/store/apps/dev?id=0000000000000000000";
    #endregion

}
