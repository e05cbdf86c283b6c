/*
 * Blinks the antenna sprite faster the closer the bonfire gets to the nearest unlit lantern.
 * GameManager pushes that distance in through setDistanceToLantern on each playing frame. Update
 * maps the distance to a level from 0 to 3 and shortens the running countdown to that level's
 * interval. It toggles the sprite whenever the countdown drops below zero, and at level 0 it
 * simply hides the sprite.
 */
using UnityEngine;

public class AntennaLight : MonoBehaviour
{
    public float m_distanceToLantern;
    bool blinkAntenna;          // 光らせる状態にあるか（プレイヤーが灯籠に近づいているか）
    float blinkInterval;        // 明滅間隔
    int blinkLevel;             // 明滅度合
    SpriteRenderer refSprite;   // アンテナ画像

    const float BLINK_INTERVAL_1 = 0.8f;    // 明滅間隔1 [s]
    const float BLINK_INTERVAL_2 = 0.5f;    // 明滅間隔2 [s]
    const float BLINK_INTERVAL_3 = 0.2f;    // 明滅間隔3 [s]
    const float BLINK_DISTANCE_1 = 10.0f;   // 明滅距離1 [m]
    const float BLINK_DISTANCE_2 = 8.0f;    // 明滅距離2 [m]
    const float BLINK_DISTANCE_3 = 5.0f;    // 明滅距離3 [m]

    void Start()
    {
        // アンテナ画像データ取得
        refSprite = this.GetComponent<SpriteRenderer>();
        blinkLevel = 0;
    }

    void Update()
    {
        // 最も灯籠に近づいているプレイヤーとの距離から明滅間隔を決める
        if ( m_distanceToLantern < BLINK_DISTANCE_3 ) {
            blinkLevel = 3;
            // Min only shortens a longer pending countdown and keeps a shorter one, so moving
            // closer makes the next toggle come sooner. For example, at distance 6 the level is 2
            // and a remaining 0.7 s becomes 0.5 s.
            blinkInterval = Mathf.Min( blinkInterval, BLINK_INTERVAL_3 );
        }
        else if ( m_distanceToLantern < BLINK_DISTANCE_2 ) {
            blinkLevel = 2;
            blinkInterval = Mathf.Min( blinkInterval, BLINK_INTERVAL_2 );
        }
        else if ( m_distanceToLantern < BLINK_DISTANCE_1 ) {
            blinkLevel = 1;
            blinkInterval = Mathf.Min( blinkInterval, BLINK_INTERVAL_1 );
        }
        else {
            blinkLevel = 0;
            // At 10 or more the sprite is hidden at once rather than left in its last blink state.
            refSprite.enabled = false;
        }

        // 明滅処理
        if ( blinkLevel >= 1 ) {
            blinkInterval -= Time.deltaTime;
            // Each toggle restarts the countdown at the current level's interval, so at level 3
            // the sprite flips every 0.2 s.
            if ( blinkInterval < 0.0f ) {
                if ( refSprite.enabled ) {
                    refSprite.enabled = false;
                }
                else {
                    refSprite.enabled = true;
                }
                switch( blinkLevel ) {
                case 1:
                    blinkInterval = BLINK_INTERVAL_1;
                    break;
                case 2:
                    blinkInterval = BLINK_INTERVAL_2;
                    break;
                case 3:
                    blinkInterval = BLINK_INTERVAL_3;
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
