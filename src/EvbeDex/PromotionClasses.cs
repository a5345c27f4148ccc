/*
 * Serializable shapes for the promotion JSON: a response carries a settings version and banners,
 * and each banner maps locale keys to its image URL, description and store-button text.
 */
using System.Collections.Generic;

namespace EvbeDex{
[System.Serializable]
public class PromotionData {
    public PromotionSettings settings;
    public PromotionBanner[] banners;
}


[System.Serializable]
public class PromotionSettings 
{
     public int version;
}


[System.Serializable]
public class PromotionBanner 
    {
        public string id;
        public int version;
        public string type;
        public ulong oculusStoreLink;
        public Dictionary<string, PromotionBannerLocale> locales;
    }

[System.Serializable]
public class PromotionBannerLocale
{
    public string image;
    public string description;
    public string storeText;
}
}
