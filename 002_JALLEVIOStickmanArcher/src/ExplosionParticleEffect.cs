/*
 * Fires every listed particle from one point toward a target and drives their movement from a
 * coroutine. When all of them have arrived, it updates the gold display and returns itself to the
 * pool. Play arms each particle, and the coroutine waits 0.3 s before capping their pull at 500
 * and calling OnUpdate on the active ones each frame. TargetReached counts arrivals and resets the
 * count before despawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Archon.SwissArmyLib.Utils;
using Archon.SwissArmyLib.Coroutines;
using JALLEVIO.StickmanArcher.Manager;
using TMPro;

public class ExplosionParticleEffect : MonoBehaviour
{

    [SerializeField] private List<ExplosionParticle> m_particleList;
    public List<ExplosionParticle> ParticleList
    {
        get
        {
            return m_particleList;
        }
    }

    public void Play(Vector3 startPosition, Transform target)
    {
        for (int i = 0; i < m_particleList.Count; i++)
        {
            m_particleList[i].gameObject.SetActive(true);
            m_particleList[i].transform.position = startPosition;
            m_particleList[i].SetTarget(target);
            m_particleList[i].SetExplosion(TargetReached);
        }

        // No OnUpdate runs during the 0.3 s wait, yet the burst decay clock has already started.
        // With a decay of 0.5, the first moving frame starts at about 0.81 of the burst speed.
        this.StartBetterCoroutineLinked(WaitForPlayParticle(0.3f), UpdateLoop.Update);

    }

    IEnumerator WaitForPlayParticle(float time)
    {
        yield return  BetterCoroutines.WaitForSeconds(time, false);
        for (int i = 0; i < m_particleList.Count; i++)
        {
            m_particleList[i].SetMaxVacuumSpeed(500);
        }
        bool playParticles = true;

        while (playParticles)
        {
            for (int i = 0; i < m_particleList.Count; i++)
            {
                // Inactive or destroyed particles are skipped, so collected ones stop moving.
                if (m_particleList[i] != null && m_particleList[i].gameObject.activeSelf)
                {
                    m_particleList[i].OnUpdate();
                }
            }
            yield return BetterCoroutines.WaitForEndOfFrame;

        }
    }

    
    private void TargetReached(ExplosionParticle particle)
    {
        if (UIBattleManager.Instance != null) {
            UIBattleManager.Instance.MainUI.PlayAnimationGold();
        }
       
        // Deactivating the particle stops further updates, so each one is counted once.
        particle.gameObject.SetActive(false);


        count++;
        if (count >= m_particleList.Count)
        {
            if(UIBattleManager.Instance != null)
            {
                // The label still shows the old total here, so the player's gold minus it is the
                // amount gained. The label has to hold plain integer text for int.Parse to
                // succeed.
                int goldAdded = int.Parse(UIBattleManager.Instance.MainUI.LabelGold.text);
                UIBattleManager.Instance.MainUI.IconGold.ShowText(JALLEVIO.StickmanArcher.Data.Player.Instance.Gold - goldAdded);
                UIBattleManager.Instance.MainUI.UpdateLabelTextGold(JALLEVIO.StickmanArcher.Data.Player.Instance.Gold);
            }
            // Reset before despawning so a pooled effect starts counting from zero when reused.
            count = 0;
            GetComponent<JALLEVIO.StickmanArcher.Pool.PoolItems>().DeSpwan();
        }
    }
    int count;
}
