/*
 * Plays a timed intro for a character: the backdrop fades in, the character appears at the start
 * point, the backdrop fades out and the character moves to its end point, about 3.5 seconds in
 * all. Each running intro is cached under an id that StartIntro returns, so ForceStopCoroutine can
 * end it early. OnCutScene is raised at the start and lowered when an intro ends or when the cache
 * empties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TormeRix.Gameplay;
using DG.Tweening;

public class CutSceneManager : RalraLia.SingletonMono<CutSceneManager>
{
    public SpriteRenderer FadeBG;
    [HideInInspector]
    public bool OnCutScene = false;

    private Dictionary<int, IEnumerator> mIntroCache = new Dictionary<int, IEnumerator>();

    public int StartIntro(GameObject character, Vector3 startPos, Vector3 endPos)
    {
        OnCutScene = true;
        FadeBG.gameObject.SetActive(true);
        FadeBG.DOFade(1, 0.5f);
        character.SetActive(false);

        // The lambda captures this variable, not its current value, so it removes the key assigned
        // two lines below.
        int hash = 0;
        // A finished intro takes itself out of the cache, so it no longer counts as running.
        var coroutine = CRIntro(character, startPos, endPos, () => mIntroCache.Remove(hash));
        hash = coroutine.GetHashCode();
        mIntroCache[hash] = coroutine;

        StartCoroutine(coroutine);

        return hash;
    }

    private IEnumerator CRIntro(GameObject character, Vector3 startPos, Vector3 endPos, System.Action onDone)
    {
        // Matches the 0.5 s fade-in started in StartIntro, so the character appears only once the
        // backdrop is opaque.
        yield return new WaitForSeconds(.5f);
        // The object may have been destroyed during the waits, so it is checked before each use.
        if (character != null)
        {
            character.SetActive(true);
            character.transform.position = new Vector3(startPos.x, startPos.y, -999);
        }
        yield return new WaitForSeconds(2f);
        FadeBG.DOFade(0, .5f).OnComplete(() => { FadeBG.gameObject.SetActive(false); });
        yield return new WaitForSeconds(.5f);
        if (character != null)
            character.transform.DOMove(endPos, .5f);
        yield return new WaitForSeconds(.5f);
        OnCutScene = false;
        onDone();

        if (character != null && character.GetComponent<CharacterLogic>() != null)
        {
            character.GetComponent<CharacterLogic>().DoneInitCharacter();
        }
    }

    public void ForceStopCoroutine(int id)
    {
        if (mIntroCache.ContainsKey(id))
        {
            if (mIntroCache[id] != null)
            {
                StopCoroutine(mIntroCache[id]);
                FadeBG.gameObject.SetActive(false);
            }
            mIntroCache.Remove(id);
        }

        // Runs even for an unknown id, so a call made when no intros are left still clears
        // OnCutScene.
        if (mIntroCache.Count == 0)
        {
            OnCutScene = false;
        }
    }
}
