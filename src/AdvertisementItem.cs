/*
 * Advertisement entry per AdCategory in GameDataSet: scene ID and ad type.
 */
using Gravity.ColorRoad;

public class AdvertisementItem
{
    public string AdSceneID;
    public AdsType ItemAdsType;
}
