/*
 * Gaze button that opens and closes the cross-promotion banner and sends the player to the store.
 * It keeps one static instance that the cross, scroll and store buttons call into. Showing and
 * hiding scale the banner content with coroutines. While they run, bannerAnimating blocks
 * toggling, and isFading blocks every action while the screen fades out for the store. The button
 * stays hidden until the promotion controller reports that a promotion is available.
 */
using UnityEngine;
using System.Collections;
using EvbeDex;
using System.Collections.Generic;

public class PromotionButton : GazeButton
{
  GameState gameState;
  public static PromotionButton instance;
  private GameObject glow;
  private float glowAlpha;
  [SerializeField]
  private PromotionContent promotionContent;
  private CrossPromotionController crossPromotionController;
  private bool isFading;
  private bool bannerAnimating;

  void Awake()
  {
    if (instance != null && instance != this)
    {
      // Only the duplicate component is removed; its GameObject stays.
      DestroyImmediate(this);
    }
    else
    {
      instance = this;
    }

    if(promotionContent == null)
    {
      Debug.LogError("PromotionButton is missing crossPromotionController");
    }

    // GetComponentsInChildren includes this object's own Transform, so the glow is the first
    // Highlightable object found, this object included.
    foreach (Transform child in GetComponentsInChildren<Transform>())
    {
      if (child.CompareTag("Highlightable"))
      {
        glow = child.gameObject;
        glowAlpha = 0;
        break;
      }
    }

  }

  void Start()
  {
    promotionContent.gameObject.SetActive(false);
    gameState = FindObjectOfType<GameState>();
    crossPromotionController = SingletonBehavior<CrossPromotionController>.Instance;

    bool isAvailable = crossPromotionController.IsPromotionAvailable;
    if (!isAvailable)
    {
      // When a promotion becomes available later, this callback reactivates the button.
      crossPromotionController.onPromotionAvaiable += OnPromotionAvaiable;
    }
    gameObject.SetActive(isAvailable);
  }

  public override bool IsSelectable(GameObject obj)
  {
    return true;
  }

  public override PostSelectAction OnSelect(GameObject obj)
  {
    // Selections made during an expand or contract animation are ignored.
    if (!bannerAnimating)
    {
      if (gameState.ShowingPromotion)
      {
        HidePromotion();
        gameState.ShowingPromotion = false;
      }
      else
      {
        gameState.ShowingPromotion = true;
        ShowBanner();
      }
    }
    return PostSelectAction.Restart;
  }

  void OnPromotionAvaiable()
  {
    gameObject.SetActive(true);
  }

  public override void OnStartGaze()
  {
    if (glow)
    {
      glowAlpha = 1;
    }
  }

  public override void OnStopGaze()
  {
    if (glow)
    {
      glowAlpha = 0;
    }
  }

  void Update()
  {
    if (glow)
    {
      SpriteRenderer[] sprites = glow.GetComponentsInChildren<SpriteRenderer>();
      foreach (SpriteRenderer r in sprites)
      {
        Color c = r.color;
        // Moves alpha a fixed fraction of the way each frame, about a tenth at 60 fps, so the glow
        // settles in roughly half a second.
        c.a = Mathf.Lerp(c.a, glowAlpha, Time.deltaTime * 6.0f);
        r.color = c;
      }
    }

  }

  public void ShowBanner()
  {
    if (isFading)
    {
      return;
    }
    promotionContent.gameObject.SetActive(true);
    Tracking.Track("nav_xpromo_open").Submit();

    EvbeDex.SingletonBehavior<CrossPromotionController>.Instance.SkipNextAnimation = true;
    EvbeDex.SingletonBehavior<CrossPromotionController>.Instance.UpdateBanner(promotionContent, 1);

    StartCoroutine(AnimateExpansion());
  }

  public void Scroll(Direction arrowType)
  {
    if (isFading)
    {
      return;
    }
    if (arrowType == Direction.Right)
    {
      crossPromotionController.UpdateBanner(promotionContent, 1);
    }
    else
    {
      crossPromotionController.UpdateBanner(promotionContent, -1);
    }
  }

  public void HidePromotion()
  {
    if (isFading)
    {
      return;
    }
    Tracking.Track("nav_xpromo_quit").Submit();
    StartCoroutine(AnimateContract());
  }

  public void SendToStore()
  {
    if (isFading)
    {
      return;
    }
    isFading = true;
    StartCoroutine(FadeToStore());
  }

  IEnumerator AnimateExpansion()
  {
    bannerAnimating = true;
    // The current scale is taken as the full size; this relies on AnimateContract restoring it
    // after each hide.
    Vector3 target = promotionContent.transform.localScale;
    Transform lerpTransform = promotionContent.transform;
    float time = 0;
    lerpTransform.localScale = Vector3.zero;

    while (time < 1f)
    {
      // Lerps from the current scale toward a uniform scale of target.x, using a factor that grows
      // from 0 to 1 over about a second, so the motion speeds up near the end.
      lerpTransform.localScale = Vector3.Lerp(lerpTransform.localScale, Vector3.one * target.x, time);
      yield return new WaitForEndOfFrame();
      time += Time.deltaTime;
    }

    promotionContent.transform.localScale = target;
    bannerAnimating = false;
  }

  IEnumerator AnimateContract()
  {
    bannerAnimating = true;
    Vector3 reset = promotionContent.transform.localScale;
    Transform lerpTransform = promotionContent.transform;
    float time = 0;

    while (time < 1f)
    {
      lerpTransform.localScale = Vector3.Lerp(lerpTransform.localScale, Vector3.zero, time);
      yield return new WaitForEndOfFrame();
      // Runs at seven times the expansion rate, so the contraction lasts about a seventh of a
      // second.
      time += Time.deltaTime * 7;
    }

    promotionContent.gameObject.SetActive(false);
    // Restores the full scale while the content is inactive, so the next AnimateExpansion reads it
    // as its target.
    promotionContent.transform.localScale = reset;
    bannerAnimating = false;
  }

  IEnumerator FadeToStore()
  {
    var fader = FindObjectOfType<Fader>();
    if (fader == null)
    {
      Debug.Log("No fader found");
    }
    else
    {
      fader.FadeOut();

      do
      {
        yield return null;
      }
      while (!fader.Done);
    }

    // Cleared before OpenStore, so the other actions are accepted again from this point on.
    isFading = false;
    SingletonBehavior<CrossPromotionController>.Instance.OpenStore();
    if (fader != null)
    {
      fader.FadeIn();
    }
  }
}
