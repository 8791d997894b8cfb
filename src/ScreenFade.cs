using UnityEngine;

/// <summary>
/// Fades a full-screen overlay of one colour, kept across scene loads in the object "ScreenFade".
/// </summary>
public static class ScreenFade
{
    private static Fader fader;

    /// <summary>
    /// Alpha goes from `from` to `to` over duration seconds once delay has passed. last marks the
    /// fade that ends clear: the overlay is hidden when it ends. Runs in real time, so a fade
    /// started while the game is paused still plays.
    /// </summary>
    public static void Fade(Color color, float from, float to, float duration, float delay = 0, bool last = false)
    {
        if (fader == null)
        {
            GameObject overlay = new GameObject("ScreenFade");
            overlay.AddComponent(typeof(GUITexture));
            // Drawn in front of everything else.
            overlay.transform.position = new Vector3(0, 0, 1000);
            overlay.transform.localScale = new Vector3(0, 0, 1);
            fader = overlay.AddComponent<Fader>();
            Object.DontDestroyOnLoad(overlay);
        }
        fader.Begin(color, from, to, duration, delay, last);
    }

    private class Fader : MonoBehaviour
    {
        private Color color;
        private float from;
        private float to;
        private float duration;
        private float delay;
        private bool last;
        private float elapsed;
        private bool fading;

        // A new fade replaces the one in progress.
        public void Begin(Color color, float from, float to, float duration, float delay, bool last)
        {
            this.color = color;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.delay = delay;
            this.last = last;
            elapsed = 0;
            fading = true;

            guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
            guiTexture.enabled = true;
            SetAlpha(from);
        }

        void Update()
        {
            if (!fading)
            {
                return;
            }
            elapsed += Time.unscaledDeltaTime;
            if (elapsed < delay)
            {
                return;
            }
            float t = duration > 0 ? (elapsed - delay) / duration : 1;
            SetAlpha(Mathf.Lerp(from, to, t));
            if (t >= 1)
            {
                fading = false;
                if (last)
                {
                    guiTexture.enabled = false;
                }
            }
        }

        private void SetAlpha(float alpha)
        {
            guiTexture.color = new Color(color.r, color.g, color.b, alpha);
        }
    }
}
