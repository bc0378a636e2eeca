/*
 * Plays one fixed clip per game event through the AudioSource on the same object, which Awake
 * fetches, so the AudioSource must already be attached then. Other scripts reach it through the
 * static Instance set in Awake.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, one clip each, through the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; set; }

    [SerializeField] AudioClip brickClip;
    [SerializeField] AudioClip paddleClip;
    [SerializeField] AudioClip loseClip;
    [SerializeField] AudioClip bonusClip;
    [SerializeField] AudioClip clickClip;
    [SerializeField] AudioClip buyBoostClip;
    AudioSource _source;

    void Awake()
    {
        Instance = this;
        // GetComponent gives null without an AudioSource, and every play method would then fail.
        _source = GetComponent<AudioSource>();
    }

    public void BrickSound()
    {
        _source.PlayOneShot(brickClip);
    }

    public void PaddleSound()
    {
        _source.PlayOneShot(paddleClip);
    }

    public void PlayLoseSound()
    {
        _source.PlayOneShot(loseClip);
    }

    public void BonusSound()
    {
        _source.PlayOneShot(bonusClip);
    }

    public void PlaySound()
    {
        _source.PlayOneShot(clickClip);
    }

    public void PlayBuyBoost()
    {
        _source.PlayOneShot(buyBoostClip);
    }
}
