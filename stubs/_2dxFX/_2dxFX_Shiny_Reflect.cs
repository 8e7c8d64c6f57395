// Stand-in for 2DxFX's shiny-reflect shader effect (_2dxFX_Shiny_Reflect): there is no renderer; it holds its settings.
using UnityEngine;

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
    public float Speed = 1f;
}
