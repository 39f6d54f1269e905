/*
 * Runs a tappable fairy that flies along FairyPaths and, if it is tapped, drops a treasure that
 * grants one random reward. Start places the fairy at the first path point and tweens it along the
 * path for 8 seconds, destroying it at the end. Update raycasts each mouse press. The first hit on
 * the fairy's own collider stops the path tween, sends the fairy to the last point and spawns the
 * treasure. A coroutine then polls the treasure's height, rolls the reward and destroys both
 * objects.
 */
using RalraLia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TormeRix.Manager;
using TormeRix.Models;
using DG.Tweening;
using UnityEngine;

namespace TormeRix.Gameplay
{
    public class FairyController : MonoBehaviour
    {
        public Vector3[] FairyPaths;
        /// <summary>
        /// Guards against a second tap spawning another treasure.
        /// </summary>
        bool bHaveTouched = false;

        private Vector3 TargetPos;
        public GameObject TreasurePrefab;
        private GameObject Treasure;


        // Use this for initialization
        void Start()
        {

            transform.position = FairyPaths[0];
            // The final path point is also where the fairy heads after a tap.
            TargetPos = FairyPaths[FairyPaths.Length - 1];

            // Builds a Catmull-Rom curve through all points in 3D with resolution 10; if the fairy
            // is never tapped, it removes itself when it arrives.
            transform.DOPath(FairyPaths, 8f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(OnFairyDone);
        }

        private void OnFairyDone()
        {
            Destroy(this.gameObject);
        }

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var Pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Converts the mouse position to world space and casts along the camera's forward
                // direction; only a hit on this object counts.
                var Hit = Physics2D.Raycast(Pos, Camera.main.transform.forward);
                if (Hit != null && Hit.collider != null && Hit.collider.gameObject == this.gameObject)
                {
                    OnTouchFairy();
                }
            }
        }

        private void OnTouchFairy()
        {
            if (bHaveTouched)
                return;
            bHaveTouched = true;
            // Kills the tweens on the transform, including the path tween, so its OnComplete
            // destroy never fires.
            DOTween.Kill(transform);
            transform.DOMove(TargetPos, 0.5f);

            Treasure = GameObject.Instantiate(TreasurePrefab);

            // The treasure starts at the collider's center, at the fairy's depth.
            var beginPos = GetComponent<Collider2D>().bounds.center;
            beginPos.z = transform.position.z;
            Treasure.transform.position = beginPos;
            StartCoroutine(CRRemoveTreasure());
        }


        IEnumerator CRRemoveTreasure()
        {
            // Nothing in this class moves the treasure; the loop only checks every half second
            // until y is -1.5 or lower.
            while (Treasure.transform.position.y > -1.5f)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // Range(0, 100) returns 0 to 99, which gives 50% gold, 5% diamonds, 15% leader damage
            // buff, 15% team damage buff and 15% team speed buff.
            int percent = UnityEngine.Random.Range(0, 100);
            if (percent < 50)
            {
                var pos = Treasure.transform.position;
                pos.z = -1.0f;
                //gold
                BigInteger InReward = StagesManager.instance.EnemyGold * 10 + StagesManager.instance.mDifficultLevel / 10;
                // Each of the ten coins carries ten times the stage's enemy gold plus the
                // difficulty level divided by 10, spawned at depth -1.
                for (int i = 0; i < 10; i++)
                {
                    WavesManager.instance.SpawnReward("Image/Item/Coin", InReward, pos);
                }

            }
            else if (percent < 55)
            {
                // Range(1, 11) gives 1 to 10 diamonds, plus the difficulty level divided by 100,
                // capped at 20.
                var pos = Treasure.transform.position;
                pos.z = -1.0f;
                //diamon
                WavesManager.instance.SpawnReward("Image/Item/diamon", Mathf.Min(UnityEngine.Random.Range(1, 11) + StagesManager.instance.mDifficultLevel / 100, 20), pos);
            }
            else if (percent < 70)
            {
                //BuffAttack
                SkillEffectStat skillInfo = new SkillEffectStat();
                skillInfo.ClassName = "DamageBuff";
                // The damage buff is 50 to 300 in steps of 50 and lasts 30 seconds; it is applied
                // through a one-effect passive skill on the leader hero.
                skillInfo.Damage = UnityEngine.Random.Range(1, 7) * 50;
                skillInfo.Duration = 30f;
                SkillStat InStat = new SkillStat();
                InStat.SkillEffects = new List<SkillEffectStat>();
                InStat.SkillEffects.Add(skillInfo);
                PassiveSkill passiveSkill = new PassiveSkill();
                passiveSkill.Init(InStat, HeroesManager.instance.GetLeaderHero());
                passiveSkill.ActiveSkill();
            }
            else if (percent < 85)
            {
                //BuffAttackAll
                SkillEffectStat skillInfo = new SkillEffectStat();
                skillInfo.ClassName = "DamageBuffAll";
                // The team damage buff is 50 to 200 in steps of 25.
                skillInfo.Damage = UnityEngine.Random.Range(2, 9) * 25;
                skillInfo.Duration = 30f;
                SkillStat InStat = new SkillStat();
                InStat.SkillEffects = new List<SkillEffectStat>();
                InStat.SkillEffects.Add(skillInfo);
                PassiveSkill passiveSkill = new PassiveSkill();
                passiveSkill.Init(InStat, HeroesManager.instance.GetLeaderHero());
                passiveSkill.ActiveSkill();
            }
            else
            {
                //BuffSpeedAll
                SkillEffectStat skillInfo = new SkillEffectStat();
                skillInfo.ClassName = "SpeedBuffAll";
                // The speed amount, 20 to 100 in steps of 20, is stored in Damage like the other
                // buffs.
                skillInfo.Damage = UnityEngine.Random.Range(1, 6) * 20;
                skillInfo.Duration = 30f;
                SkillStat InStat = new SkillStat();
                InStat.SkillEffects = new List<SkillEffectStat>();
                InStat.SkillEffects.Add(skillInfo);
                PassiveSkill passiveSkill = new PassiveSkill();
                passiveSkill.Init(InStat, HeroesManager.instance.GetLeaderHero());
                passiveSkill.ActiveSkill();
            }

            // Both objects are removed whichever reward was rolled, which also ends the coroutine.
            Destroy(Treasure);
            Destroy(gameObject);
        }
    }
}
