/*
 * Pops the icon in elastically from zero scale, then pulses it forever between 0.9 and 1.1 scale.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
 
public class CrisisIcon : MonoBehaviour
{
    IEnumerator Start()
    {
        transform.localScale = Vector3.zero;
        yield return null;
        transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(0.6f);
        // Starting at 0.5 makes PingPong return 0.5, so the pulse begins at scale 1, where the
        // pop-in ended.
        float time = 0.5f;
        while (true)
        {
            time += Time.deltaTime;
            transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(time, 1f));
            yield return null;
        }
    }
}
