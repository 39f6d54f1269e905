/*
 * Plays a boss death sequence on the same object as its EnemyGraphic. Start pauses the graphic,
 * resets the glow colour and launches two coroutines that run in parallel: one moves, lights,
 * grows and fades the boss, and the other spawns explosion effects. The tweens only change the two
 * colour fields, so Update writes them to the materials and the graphic every frame. When the
 * sequence ends, control goes back to the graphic through OnDoneAnimationDead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TormeRix.Gameplay;

public class BossDieFX : MonoBehaviour
{
    public float fTimeLife = 2.0f;

    /// <summary>
    /// These come from sharedMaterials, so colour changes reach every renderer that uses the same
    /// material assets.
    /// </summary>
    Material[] materials;
    /// <summary>
    /// Tweened from black to grey and written to "_AdditionColor" each frame by Update.
    /// </summary>
    Color mAdditionColor;
    /// <summary>
    /// Tweened from white to transparent black near the end and passed to SetTintColor each frame.
    /// </summary>
    Color mTintColor;
    EnemyGraphic mCharacterGraphic;

    GameObject DieFXPrefab;
    GameObject ShadowObj;

    void Start()
    {
        mCharacterGraphic = GetComponent<EnemyGraphic>();
        DieFXPrefab = mCharacterGraphic.GetDieFXPrefab();
        ShadowObj = mCharacterGraphic.GetShadowObj();

        materials = GetComponent<MeshRenderer>().sharedMaterials;
        mAdditionColor = Color.black;
        mTintColor = Color.white;

        // The colour is set once here so the first frame already shows black before Update runs.
        mCharacterGraphic.Pause();
        foreach (var m in materials)
        {
            m.SetColor("_AdditionColor", mAdditionColor);
        }

        StartCoroutine(CRBossDieFX());
        StartCoroutine(CRAddExplosionFX());
    }

    /// <summary>
    /// Timeline: at 0.5 s the camera shakes and two effects spawn, at 0.7 s a third spawns and at
    /// 0.9 s a fourth. Each one is placed within ±1 unit in x and y of the boss and 0.2 units
    /// closer on z.
    /// </summary>
    IEnumerator CRAddExplosionFX()
    {
        yield return new WaitForSeconds(0.5f);

        Camera.main.GetComponent<CameraScale>().ShakeCamera(0.3f,1.7f);
        GameObject fx = Instantiate(DieFXPrefab);
        fx.transform.position = transform.position + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), -0.2f);
        fx = Instantiate(DieFXPrefab);
        fx.transform.position = transform.position + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), -0.2f);

        yield return new WaitForSeconds(0.2f);

        fx = Instantiate(DieFXPrefab);
        fx.transform.position = transform.position + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), -0.2f);

        yield return new WaitForSeconds(0.2f);

        fx = Instantiate(DieFXPrefab);
        fx.transform.position = transform.position + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), -0.2f);
    }

    /// <summary>
    /// Timeline: the boss rises 2 units over 2 s. At 0.8 s the glow starts toward grey for 1 s and
    /// the shadow is hidden. At 2.0 s it scales ×1.5 and fades out over 0.5 s, and at 2.7 s it
    /// hands back to the graphic.
    /// </summary>
    IEnumerator CRBossDieFX()
    {
        transform.DOLocalMove(transform.localPosition + new Vector3(0, 2.0f), 2.0f);

        yield return new WaitForSeconds(0.8f);

        DOTween.To(() => mAdditionColor, x => mAdditionColor = x, new Color(0.7f, 0.7f, 0.7f, 1.0f), 1.0f);

        if (ShadowObj != null)
        {
            ShadowObj.SetActive(false);
        }

        yield return new WaitForSeconds(1.2f);

        transform.DOScale(transform.localScale * 1.5f, 0.5f);
        DOTween.To(() => mTintColor, x => mTintColor = x, new Color(0, 0, 0, 0.0f), 0.5f);

        yield return new WaitForSeconds(0.7f);

        mCharacterGraphic.OnDoneAnimationDead();
    }

    /// <summary>
    /// DOTween.To only writes the fields, so this per-frame copy is what makes the tweened colours
    /// visible.
    /// </summary>
    private void Update()
    {
        foreach (var m in materials)
        {
            m.SetColor("_AdditionColor", mAdditionColor);
        }

        mCharacterGraphic.SetTintColor(mTintColor);
    }
}
