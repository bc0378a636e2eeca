using UnityEngine;

/// <summary>
/// One brick. Gold, silver and bronze step down one type a hit; normal bricks break; block bricks
/// never do.
/// </summary>
public class Block_Script : MonoBehaviour
{
    public enum TypeBrick
    {
        normal,
        bronze,
        silver,
        gold,
        block
    }

    public TypeBrick CurrentType;
    public bool IsExplosion;

    // One sprite a type, indexed by TypeBrick.
    [SerializeField] Sprite[] typeSprites;
    [SerializeField] GameObject breakEffect;

    void Start()
    {
        ShowType();
    }

    public void HitMe()
    {
        CurrentType--;
        ShowType();
    }

    public void PlayAnimation()
    {
        GameObject effect = Instantiate(breakEffect, transform.position, Quaternion.identity);
        Destroy(effect, 1f);
    }

    void ShowType()
    {
        GetComponent<SpriteRenderer>().sprite = typeSprites[(int)CurrentType];
    }
}
