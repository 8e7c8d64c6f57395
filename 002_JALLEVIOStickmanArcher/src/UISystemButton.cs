/*
 * Makes a button click activate or deactivate every listed game object, with the direction set by
 * the inspector action. The listener is added on enable and removed on disable, so each enabled
 * period holds one registration.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class UISystemButton : MonoBehaviour
{
    public enum Actions
    {
        Active,
        Deactive
    }


    [Header("Configurations")]
    [SerializeField] private Actions action;
    [SerializeField, Required] private Button button;

    [Header("References")]
    [SerializeField] private List<GameObject> targets = new List<GameObject>();
       

    private void OnEnable()
    {
        button.onClick.AddListener(doAction);
    }

    private void OnDisable()
    {
        button.onClick.RemoveListener(doAction);
    }

    private void doAction()
    {
        switch (action)
        {
            case Actions.Active:
                // A null or empty list does nothing, and null entries are skipped one by one.
                if (!targets.IsNullOrEmpty())
                {
                    foreach (GameObject GO in targets)
                    {
                        if (GO == null) continue;
                        GO.SetActive(true);
                    }
                }
                break;
            case Actions.Deactive:
                if (!targets.IsNullOrEmpty())
                {
                    foreach (GameObject GO in targets)
                    {
                        if (GO == null) continue;
                        GO.SetActive(false);
                    }
                }
                break;
            default:
                // Reached only if the action field holds a value outside the two enum members.
                throw new NotSupportedException("can not use default actions");
        }
    }
}
