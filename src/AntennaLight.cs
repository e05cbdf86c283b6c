using UnityEngine;

public class AntennaLight : MonoBehaviour
{
    /// <summary>
    /// Distance in world units from the bonfire to the nearest unlit lantern. Only
    /// setDistanceToLantern writes it.
    /// </summary>
    public float m_distanceToLantern;
    bool brinkAntenna;          // 光らせる状態にあるか（プレイヤーが灯籠に近づいているか）
    float brinkInterval;        // 明滅間隔
    int brinkLevel;             // 明滅度合
    SpriteRenderer refSprite;   // アンテナ画像

    const float BRINK_INTERVAL_1 = 0.8f;    // 明滅間隔1 [s]
    const float BRINK_INTERVAL_2 = 0.5f;    // 明滅間隔2 [s]
    const float BRINK_INTERVAL_3 = 0.2f;    // 明滅間隔3 [s]
    const float BRINK_DISTANCE_1 = 10.0f;   // 明滅距離1 [m]
    const float BRINK_DISTANCE_2 = 8.0f;    // 明滅距離2 [m]
    const float BRINK_DISTANCE_3 = 5.0f;    // 明滅距離3 [m]

    void Start()
    {
        // アンテナ画像データ取得
        refSprite = this.GetComponent<SpriteRenderer>();
        brinkLevel = 0;
    }

    void Update()
    {
        // 最も灯籠に近づいているプレイヤーとの距離から明滅間隔を決める
        if ( m_distanceToLantern < BRINK_DISTANCE_3 ) {
            brinkLevel = 3;
            // Mathf.Min lets a step into a closer band cut the running countdown at once. A step
            // back out lets the shorter countdown finish first.
            brinkInterval = Mathf.Min( brinkInterval, BRINK_INTERVAL_3 );
        }
        else if ( m_distanceToLantern < BRINK_DISTANCE_2 ) {
            brinkLevel = 2;
            brinkInterval = Mathf.Min( brinkInterval, BRINK_INTERVAL_2 );
        }
        else if ( m_distanceToLantern < BRINK_DISTANCE_1 ) {
            brinkLevel = 1;
            brinkInterval = Mathf.Min( brinkInterval, BRINK_INTERVAL_1 );
        }
        else {
            brinkLevel = 0;
            // Beyond the farthest band the sprite is hidden. The countdown is left as it is, and
            // the Min calls clamp it when the antenna comes back into range.
            refSprite.enabled = false;
        }

        // 明滅処理
        if ( brinkLevel >= 1 ) {
            brinkInterval -= Time.deltaTime;
            // Each expiry flips visibility and restarts from the current band. A full on/off cycle
            // is twice the interval, e.g. 0.4 s at level 3.
            if ( brinkInterval < 0.0f ) {
                if ( refSprite.enabled ) {
                    refSprite.enabled = false;
                }
                else {
                    refSprite.enabled = true;
                }
                switch( brinkLevel ) {
                case 1:
                    brinkInterval = BRINK_INTERVAL_1;
                    break;
                case 2:
                    brinkInterval = BRINK_INTERVAL_2;
                    break;
                case 3:
                    brinkInterval = BRINK_INTERVAL_3;
                    break;
                default:
                    break;
                }
            }
        }
    }

    public void setDistanceToLantern( float distance )
    {
      m_distanceToLantern = distance;
    }    
}
