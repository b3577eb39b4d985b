/*
 * Three global static on/off switches, each starting as true.
 */
using UnityEngine;

public class ConfigItem
{
    public static bool bUseTimeWarp = true;
    public static bool ScreenNeverSleep = true;
    public static bool MojingSDKActive = true;
}
