/*
 * Plays a loading-screen transition by tweening the shader float _Value2 on a shared material.
 * Show runs it from 1 to 0 over one second and then calls back. Hide runs it from 0 to 1 and turns
 * the canvas off only afterwards. Both read the canvas's active flag, so a call does nothing when
 * the screen is already in the state it asks for.
 */
using UnityEngine;
using JALLEVIO.StickmanArcher.Helper;
using System;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Manager;
using DG.Tweening;

namespace JALLEVIO.StickmanArcher.UI.LoadingScene
{
    public class UILoadingScene : MonoBehaviour
    {
        [SerializeField, Required] private GameObject   canvasLoading;
        [SerializeField, Required] private Material     materialLoading;
        [SerializeField, Required] private GameObject loadingIcon;
        [SerializeField, Required] private GameObject   textLoading;
        [SerializeField, Required] private UnityEngine.UI.Text textTip;

        public void Show(Action callBack) 
        {
            // A Show made while a Hide is still tweening also returns here, because the canvas
            // stays active until that tween ends; its callback is not run.
            if(canvasLoading.activeSelf)
            {
                return;
            }
            loadingIcon.SetActive(true);
            canvasLoading.SetActive(true);
            textLoading.SetActive(true);
            float value = 1;
            materialLoading.SetFloat("_Value2", value);
            materialLoading.DOFloat(0, "_Value2", 1).SetEase(DG.Tweening.Ease.Linear).OnComplete( ()=> 
            {
                // Range with int bounds excludes 8, so the key is one of loading_tip_0 through
                // loading_tip_7.
                int random = UnityEngine.Random.Range(0, 8); 
                string key = string.Format("{0}{1}", "loading_tip_", random);
                textTip.text = LocalizeKey.GetTranslation(key);
                if (callBack != null)
                {
                    callBack();
                }
            });
        }

        public void Hide(Action callBack = null) 
        {
            if (!canvasLoading.activeSelf)
            {    
                return;
            }
            float value = 0;
            loadingIcon.SetActive(false);
            materialLoading.SetFloat("_Value2", value);
            materialLoading.DOFloat(1, "_Value2", 1).SetEase(DG.Tweening.Ease.Linear).OnComplete( ()=> 
            {
                if(callBack!=null)
                {
                    callBack();
                }
                // The callback runs before the canvas and text are switched off.
                canvasLoading.SetActive(false);
                textLoading.SetActive(false);
            });
        }
    }
}
