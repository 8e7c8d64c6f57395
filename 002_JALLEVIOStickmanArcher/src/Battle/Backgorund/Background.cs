/*
 * Loads the battle map for the current map index, creates its prefab under this object and scales
 * it to cover the battle camera. SetUp must run first, because it fills background and
 * cachedBackground, which RezieBackgroundBattle reads. On the way, GetBackgroundData sets indexMap
 * and prepares the map's effect pool. AnimationStart later zooms the whole object. Disabling it
 * destroys every child, so a later SetUp builds the map again.
 */
using UnityEngine;
using System;
using DG.Tweening;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Background;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Manager;
using Archon.SwissArmyLib.Utils;

namespace JALLEVIO.StickmanArcher.Battle.Backgorund
{
    public class Background : MonoBehaviour
    {
        #region Proerpties

        private Sprite background;

        private GameObject cachedBackground;

        /// <summary>
        /// Stays -1 until GetBackgroundData picks a map.
        /// </summary>
        private int indexMap = -1;

        public int IndexMap { get { return indexMap;} }
        

        #endregion

        #region unity-methods
        private void OnDisable()
        {
           this.Dispose();
        }
        #endregion

        #region open-methods
        public void SetUp()
        {
          

            // Setup data map
            var _data = GetBackgroundData();

            // Set sprite background
            this.background = _data.SpriteBackground;


            cachedBackground = GameObject.Instantiate(_data.PrefabsMap, this.transform);
            cachedBackground.transform.localScale = Vector3.one;
            cachedBackground.transform.localPosition = Vector3.zero;

            // Resize background
            RezieBackgroundBattle(BattleManager.Instance.Camera);
        }

        private BackgroundData GetBackgroundData()
        {
            if(Player.Instance == null)
            {
                // Random.Range with ints excludes the maximum, so with no Player the map is 1, 2
                // or 3.
                indexMap = UnityEngine.Random.Range(1, 4);
            }
            else
            {
                indexMap = Player.Instance.IndexCurrentMap;
            }

            // For map 2 this gives Map/Map_2/Data, and the same folder is later passed to
            // PoolManager.InitPool with the explosion effect name, once per SetUp.
            var _resourceLoadData = "Map/Map_" +  indexMap +"/Data";

            var _data = Resources.Load<BackgroundData>(_resourceLoadData);

            var _nameEffect = "effect_explosion_ground";


            PoolManager.InitPool(_nameEffect, "Map/Map_" + indexMap);


            return _data;
        }

        public void AnimationStart(float timeTween, System.Action actionCompleteTween = null)
        {
            // Scales uniformly from the x scale alone. With x = 1 and a percent of 0.1, the target
            // is 1.1.
            float _scale = transform.localScale.x + transform.localScale.x * BattleManager.PERCENT_SCALE_MAP;

            transform.DOScale(_scale, timeTween).SetEase(Ease.InOutQuad).OnComplete(() =>
            {
                actionCompleteTween?.Invoke();
            });
        }

        public void Dispose()
        {
            // Removes the instantiated map along with any other child, so RezieBackgroundBattle
            // cannot be used again until SetUp recreates cachedBackground.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            cachedBackground = null;

        }

        #endregion

        #region resize-methods

        /// <summary>
        /// Cover fit: takes the larger of the width and height ratios so the map fills both axes.
        /// For example, orthographic size 5 on 1920x1080 gives a view of 10 by about 17.78 world
        /// units. A 20x10 sprite gives ratios of 0.89 and 1.0, so both axes use 1.0 and the map is
        /// 20 wide, past the 17.78 view.
        /// </summary>
        public void RezieBackgroundBattle(Camera camera)
        {
            float camHeight = camera.orthographicSize * 2f;
            float camWidth = (camHeight / Screen.height) * Screen.width;
            float spriteWidth =  this.background.bounds.size.x;
            float spriteHeight =  this.background.bounds.size.y;
            Vector2 camShape = new Vector2(spriteWidth / spriteHeight, spriteHeight / spriteWidth);
            var resizeScale = new Vector3(1, 1, 1);
            if (camWidth / spriteWidth > camHeight / spriteHeight)
            {
                resizeScale.x = camWidth / spriteWidth;
                resizeScale.y = resizeScale.x;
            }
            else
            {
                resizeScale.y = camHeight / spriteHeight;
                resizeScale.x = resizeScale.y;
            }

            // The ratio is measured on the sprite but applied to the prefab instance, so the
            // prefab is assumed to match the sprite's size.
            this.cachedBackground.transform.localScale = new Vector3(resizeScale.x, resizeScale.y);
        }
        #endregion

    }
}
