/*
 * Editor tool that moves a UI element to one of nine anchor points of a parent rect when an
 * inspector button is pressed. The chosen point is a fraction from -0.5 to 0.5 of the parent's
 * width and height.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class UIAnchorParent : MonoBehaviour
{
    [SerializeField, Required] private RectTransform parentTransform;
    [SerializeField, Required] private RectTransform currentTransform;
    [SerializeField] private AnchorUI anchor;

    [Button("Init Position")]
    private void InitPosition()
    {
        Vector2 anchorVector = GetVectorAnchor();
        // Anchored position is measured from the element's own anchors, so the result lands on the
        // parent's point only when those anchors sit at the parent's centre.
        currentTransform.anchoredPosition = anchorVector;
    }

    private Vector2 GetVectorAnchor()
    {
        Vector2 anchoredPos = Vector2.zero;
        switch (anchor)
        {
            case AnchorUI.Midle: anchoredPos = Vector2.zero; break;
            case AnchorUI.TopLeft: anchoredPos = new Vector2(-0.5f, 0.5f); break;
            case AnchorUI.TopRight: anchoredPos = new Vector2(0.5f, 0.5f); break;
            case AnchorUI.BottomLeft: anchoredPos = new Vector2(-0.5f, -0.5f); break;
            case AnchorUI.BottomRight: anchoredPos = new Vector2(0.5f, -0.5f); break;
            case AnchorUI.MidleTop: anchoredPos = new Vector2(0, 0.5f); break;
            case AnchorUI.MidleBottom: anchoredPos = new Vector2(0, -0.5f); break;
            case AnchorUI.MidleLeft: anchoredPos = new Vector2(-0.5f, 0); break;
            case AnchorUI.MidleRight: anchoredPos = new Vector2(0.5f, 0); break;
            default:
                throw new System.NotSupportedException("not supported type: " + anchor);
        }

        float _width = parentTransform.rect.width;
        float _height = parentTransform.rect.height;
        // For example, TopRight on an 800 by 600 parent gives (0.5 × 800, 0.5 × 600) = (400, 300).
        return new Vector2(anchoredPos.x * _width, anchoredPos.y * _height);
    }

    private enum AnchorUI
    {
        Midle,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        MidleTop,
        MidleBottom,
        MidleLeft,
        MidleRight,
    }
}
