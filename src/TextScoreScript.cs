using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A "+score" popup from the pool: it grows in where the score was made, then deactivates itself,
/// which returns it to the pool.
/// </summary>
public class TextScoreScript : MonoBehaviour
{
    public void PlayTextScore(Vector3 pos, int score)
    {
        transform.position = pos;
        GetComponent<Text>().text = "+" + score;
        transform.DOScale(0, 0);
        transform.DOScale(1, 0.6f).SetEase(Ease.OutBack).OnComplete(delegate { gameObject.SetActive(false); });
    }
}
