/*
 * Models the shrine's fire as a hit point pool that drains over time, is refilled by fuel and is
 * knocked down by monster hits. It turns that pool into a level and a spotlight width. Update
 * drains the pool, then re-derives the level and the light each frame. GainBonfire and
 * AttackBonfire change the pool from other scripts, and GetBonfireState exposes the level that
 * GameManager and MikoshiMovement read. The level is recomputed only in Start and Update, so a
 * change made by one of those calls shows in the state on the next Update.
 */
using UnityEngine;

public class Bonfire : MonoBehaviour
{
    [SerializeField] private float m_hitpoint;                  // たき火耐久力

    [SerializeField] private float VANISH_SPEED;                // ダメージ倍率（[HP/sec]の毎秒燃料減少）
    [SerializeField] private float BONFIRE_MAX;                 // たき火最大耐久値
    [SerializeField] private float BONFIRE_GAIN;                // 燃料1つあたりの回復量
    [SerializeField] private float BONFIRE_LOOSE;               // モンスターの攻撃を１回受けた時のダメージ
    /// <summary>
    /// Expected in ascending order; each limit is inclusive for the lower level.
    /// </summary>
    [SerializeField] private float[] BONFIRE_THRESHOLD = new float[3]; // たき火の上り下りの閾値（Lv3, Lv2，Lv1に行く境界）
    [SerializeField] private float LIGHT_RATE;                  // lightの計算方法 spotLightの広さ = m_hitpoint * LIGHT_RATE + MINIMUM_LIGHT_ANGLE;
    [SerializeField] private float MINIMUM_LIGHT_ANGLE;         // lightの計算方法 spotLightの広さ = m_hitpoint * LIGHT_RATE + MINIMUM_LIGHT_ANGLE;
    [SerializeField] private Light refSpotLight;                // spotLightの参照
    [SerializeField] private bool debugLightOn;                 // trueにするとHPが減らない
    [SerializeField] private AudioSource refSoundDamage;        // たき火ダメージ時サウンドの参照
    [SerializeField] private AudioSource refSoundBurn;          // 燃料をくべたときのサウンドの参照
    public enum BonfireState
    {
        BONFIRE_STATE_VANISHED = 0,
        BONFIRE_STATE_LV1 = 1,
        BONFIRE_STATE_LV2 = 2,
        BONFIRE_STATE_LV3 = 3
    }
    BonfireState m_state;                                       // たき火の状態

    // Use this for initialization
    void Start()
    {
        m_hitpoint = BONFIRE_MAX;
        updateBonfireLevel();
    }

    // Update is called once per frame
    void Update()
    {
        // The drain stops once the pool is at or below zero, but the last drained frame can end
        // slightly below zero.
        if (m_hitpoint > 0) m_hitpoint -= VANISH_SPEED * Time.deltaTime;
        // Applied after the drain, so with this flag set the value read this frame is full.
        if (debugLightOn) m_hitpoint = BONFIRE_MAX;

        updateBonfireLevel();     //  現在の状態更新
        updateSpotLight();
    }

    /// <summary>
    /// たき火の状態を更新する
    /// </summary>
    private void updateBonfireLevel()
    {
        // たき火を燃やしてない
        if(m_hitpoint <= BONFIRE_THRESHOLD[0])
        {
            // Checks go from the lowest limit up. For example, with limits 0, 30 and 60, a value
            // of 45 gives LV2 and exactly 30 gives LV1.
            m_state = BonfireState.BONFIRE_STATE_VANISHED;
        }
        else if(m_hitpoint <= BONFIRE_THRESHOLD[1])
        {
            m_state = BonfireState.BONFIRE_STATE_LV1;   
        }
        else if(m_hitpoint <= BONFIRE_THRESHOLD[2])
        {
            m_state = BonfireState.BONFIRE_STATE_LV2;
        }
        else
        {
            m_state = BonfireState.BONFIRE_STATE_LV3;
        }
    }

    /// <summary>
    /// Bonfireに付属したSpotLightを更新
    /// </summary>
    private void updateSpotLight()
    {
        if(refSpotLight == null)
        {
            return;
        }

        // Spotlightの幅を調節
        refSpotLight.spotAngle = m_hitpoint * LIGHT_RATE + MINIMUM_LIGHT_ANGLE;
    }

    /// <summary>
    /// たき火の回復魔法fire、すなわち燃料を与えることで体力を回復する
    /// </summary>
    public void GainBonfire()
    {
        // Clamped to BONFIRE_MAX below, so fuel beyond the cap is lost; with max 100, hitpoint 90
        // and gain 20 the result is 100.
        m_hitpoint += BONFIRE_GAIN;

        // たき火の最大HP
        if( m_hitpoint > BONFIRE_MAX) m_hitpoint = BONFIRE_MAX;

        // サウンド再生
        refSoundBurn.Play();
    }

    /// <summary>
    /// たき火がモンスターの攻撃を受けたときに呼び出される
    /// </summary>
    public void AttackBonfire()
    {
        // One hit removes a fixed amount, and the floor at zero below keeps the pool from going
        // negative.
        m_hitpoint -= BONFIRE_LOOSE;

        // たき火の最小HP
        if(m_hitpoint < 0)
        {
            m_hitpoint = 0;
        }

        // サウンド再生
        refSoundDamage.Play();
    }

    public BonfireState GetBonfireState()
    {
        return m_state;
    }
}
