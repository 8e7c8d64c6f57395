/*
 * Shows a frame-rate readout that refreshes about twice per second. Update counts frames and sums
 * deltaTime. Once more than half a second has passed, it divides the count by that time and rounds
 * to one decimal. It colours the label green at 60 or more, yellow from 30 to under 60 and red
 * below 30.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Helper
{
    public class FPSCounter : MonoBehaviour
    {
        [SerializeField] Text labelText;
        int frameCount = 0;
        float elapsedTime = 0.0f;
        double frameRate = 0;
        string fpsHight = "<color=#00FF4CFF>{0} Fps</color>";
        string fpsNormal = "<color=#F1FF00FF>{0} Fps</color>";
        string fpsLow = "<color=#FF0000FF>{0} Fps</color>";

        void Awake()
        {
        }

        // Update is called once per frame
        void Update()
        {
            frameCount++;
            elapsedTime += Time.deltaTime;
            if (elapsedTime > 0.5f)
            {
                // Đảm bảo thời gian update frame rate sẽ vào khoảng 0.5s mỗi lần
                frameRate = System.Math.Round(frameCount / elapsedTime, 1, System.MidpointRounding.AwayFromZero);
                frameCount = 0;
                elapsedTime = 0f;
                // For example, 31 frames over 0.52 s gives 59.6, which is yellow. The counters are
                // reset first, so the next window starts from zero.
                if (frameRate >= 60f)
                {
                    labelText.text = string.Format(fpsHight, frameRate);
                }
                else if (frameRate >= 30f && frameRate < 60f)
                {
                    labelText.text = string.Format(fpsNormal, frameRate);
                }
                else
                {
                    labelText.text = string.Format(fpsLow, frameRate);
                }
            }
        }
    }
}
