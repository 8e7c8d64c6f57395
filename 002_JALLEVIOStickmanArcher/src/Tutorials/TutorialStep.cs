using UnityEngine;

namespace JALLEVIO.StickmanArcher.Tutorials
{
    /// <summary>
    /// One guided step: its target (the button to press) is lifted above the tutorial panel, into
    /// this object, with the hand pointing at it. Release puts the target back where it was.
    /// </summary>
    public class TutorialStep : MonoBehaviour
    {
        [SerializeField] private Transform target;
        [SerializeField] private GameObject hand;

        private Transform originParent;
        private int originSiblingIndex;

        public void SetupTutorial_1()
        {
            Setup();
        }

        public void SetupTutorialStep_2()
        {
            Setup();
        }

        public void SetupTutorialStep_BuyHero_GameOver()
        {
            Setup();
        }

        public void Release()
        {
            if (originParent != null && target != null)
            {
                target.SetParent(originParent);
                target.SetSiblingIndex(originSiblingIndex);
            }
            originParent = null;
            hand.SetActive(false);
            gameObject.SetActive(false);
        }

        private void Setup()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            if (target != null && originParent == null)
            {
                originParent = target.parent;
                originSiblingIndex = target.GetSiblingIndex();
                target.SetParent(transform);
            }
            hand.SetActive(true);
            hand.transform.SetAsLastSibling();
        }
    }
}
