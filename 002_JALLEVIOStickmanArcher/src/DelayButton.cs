/*
 * Turns the assigned button off at once and turns it back on after the given number of seconds,
 * using a coroutine tied to this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Archon.SwissArmyLib.Utils;
using Archon.SwissArmyLib.Coroutines;

public class DelayButton : MonoBehaviour
{
    [SerializeField]
    private Button button;
   
    public void DelayActiveButton(float time){
        button.interactable = false;
        this.StartBetterCoroutineLinked(WaitForDelayActive(time), UpdateLoop.Update);
    }

    private IEnumerator WaitForDelayActive(float time){
        yield return BetterCoroutines.WaitForSeconds(time);
        button.interactable = true;
    }
}
