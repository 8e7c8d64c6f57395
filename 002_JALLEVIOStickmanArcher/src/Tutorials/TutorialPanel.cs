using UnityEngine;

namespace JALLEVIO.StickmanArcher.Tutorials
{
    /// <summary>
    /// The dark layer behind a tutorial step.
    /// </summary>
    public class TutorialPanel : MonoBehaviour
    {
        public void DisplayPanel(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
