/*
 * Looks up the parts of a promotion panel by child path once at Awake, so the controller can swap
 * images, play scroll animations and set texts on them.
 */
using UnityEngine;
using UnityEngine.UI;
using EvbeDex;

public class PromotionContent : MonoBehaviour 
{
    [HideInInspector]
    public GameObject promotionContent;
    [HideInInspector]
    public Image gamePicture;
    [HideInInspector]
    public Image gamePictureOld;
    [HideInInspector]
    public Animator promotionAnimator;
    [HideInInspector]
    public Text storeLinkText;
    [HideInInspector]
    public Text gameDescriptionText;

    private void Awake()
    {
        promotionContent = Find.ChildByName(transform, "PromotionContent");
        gamePicture = Find.ComponentOnChild< Image >(promotionContent.transform, "Canvas/BannerMask/PromoImage");
        // Receives the previous banner's sprite just before a scroll animation is played on the
        // Canvas animator.
        gamePictureOld = Find.ComponentOnChild<Image>(promotionContent.transform, "Canvas/BannerMask/OldPromoImage");
        promotionAnimator = Find.ComponentOnChild<Animator>(promotionContent.transform, "Canvas");
        storeLinkText = Find.ComponentOnChild<Text>(promotionContent.transform, "StoreLinkButton/StoreLinkButtonInner/Canvas/Text");
        gameDescriptionText = Find.ComponentOnChild<Text>(promotionContent.transform, "Canvas/Description");
    }
}
