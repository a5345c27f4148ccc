/*
 * Startup loader. After the fader finishes, it shows a consent board once per device, remembered
 * by a PlayerPrefs key, and waits for acceptance. It then loads the target scene in the background
 * and activates it only after at least minimumTime seconds and a fade-out, and finally destroys
 * itself.
 */
using EvbeDex;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoaderGDPR : MonoBehaviour
{
    public string scene;
    public float minimumTime;
    
    /// <summary>
    /// The flag is static so AcceptButton can set it without a reference. The coroutine polls it
    /// once per frame.
    /// </summary>
    public static bool HasAccepted
    {
        get;
        set;
    }

    private IEnumerator Start()
    {
        var fader = UnityEngine.Object.FindObjectOfType<Fader>();
        DontDestroyOnLoad(gameObject);
        float startTime = Time.time;
        do yield return null; while (!fader.Done);

        if (!PlayerPrefs.HasKey("GDPRSTATUS"))
        {
            EvbeDex.Find.ChildByName(this, "GDPRBoard").SetActive(true);
            EvbeDex.Find.ChildByName(this, "Logo").SetActive(false);
            fader.FadeIn();
            do yield return null; while (HasAccepted == false);

            EvbeDex.Find.ChildByName(this, "GDPRBoard").SetActive(false);
            yield return null;
            fader.FadeOut();
            PlayerPrefs.SetString("GDPRSTATUS", "Accepted");
            do yield return null; while (!fader.Done);
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        // While activation is held back, Unity stops the reported progress at 0.9, so the loop
        // waits for 0.9 rather than 1.0.
        async.allowSceneActivation = false;
        do yield return null; while (async.progress < 0.9f);

        // Time already spent, including the consent screen, counts toward minimumTime. For
        // example, a 3 s minimum with 1.2 s elapsed waits 1.8 s, and a negative remainder waits 0.
        float timeLeft = (startTime + minimumTime - Time.time);
        yield return new WaitForSeconds(Mathf.Max(0, timeLeft));

        fader.FadeOut();
        do yield return null; while (!fader.Done);

        async.allowSceneActivation = true;
        GameObject.Destroy(gameObject);
    }
}
