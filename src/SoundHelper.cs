/*
 * Plays sounds on one AudioSource per SoundType, created as child objects in Start and indexed by
 * the enum's numeric value, and only the background channel loops. SetSmoothSound stores a volume
 * fade per channel, and Update advances it each frame. Voice clip names are built from the seat's
 * sound id and either the operation name or the tile value.
 */
using UnityEngine;

/// <summary>
/// 声音: 每个 SoundType 一个子物体 (名字同 SoundType) 带 AudioSource; 音效是空白占位的 AudioClip
/// </summary>
public class SoundHelper : MonoBehaviour
{
    private AudioSource[] channels;
    private float[] fadeTo;
    private int[] fadeFrames;

    private static SoundHelper self = null;
    public static SoundHelper Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        string[] names = System.Enum.GetNames(typeof(SoundType));
        channels = new AudioSource[names.Length];
        fadeTo = new float[names.Length];
        fadeFrames = new int[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = new GameObject(names[i]);
            go.transform.parent = transform;
            channels[i] = go.AddComponent<AudioSource>();
        }
        channels[(int)SoundType.backSound].loop = true;
    }

    // 渐变: 每帧走剩余距离的 1/剩余帧数
    void Update()
    {
        for (int i = 0; i < channels.Length; i++)
        {
            if (fadeFrames[i] > 0)
            {
                // Each step moves 1/frames of the remaining gap, so the last frame lands exactly
                // on the target: 1.0 to 0 over 4 frames gives 0.75, 0.5, 0.25, 0.
                channels[i].volume += (fadeTo[i] - channels[i].volume) / fadeFrames[i];
                fadeFrames[i]--;
            }
        }
    }

    public void PlaySound(string name, SoundType type)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        AudioSource source = channels[(int)type];
        // Each channel holds one clip, so a new sound of the same type replaces whatever that
        // channel was playing.
        source.clip = clip;
        source.Play();
    }

    public void SetSmoothSound(SoundType type, float volume, int frames)
    {
        fadeTo[(int)type] = volume;
        fadeFrames[(int)type] = frames;
    }

    // 操作语音: "w" + 语音号 + "_" + 操作名, 如 w1_peng
    public void OperPaiSound(byte seat, PaiOper oper, byte pai)
    {
        string operName = oper.ToString().Substring(5).ToLower();
        PlaySound("w" + Desk.Players[seat].SoundID.ToString() + "_" + operName, SoundType.effectSound);
    }

    // 出牌语音: "w" + 语音号 + "_" + 牌值
    public void playDapaiSound(byte val, int soundId)
    {
        PlaySound("w" + soundId.ToString() + "_" + val.ToString(), SoundType.effectSound);
    }
}
