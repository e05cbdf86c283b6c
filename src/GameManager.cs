/*
 * Runs the match. While playing, each frame it checks for the win, when every assigned lantern is
 * lit, then for the loss, when the bonfire has gone out. Otherwise it feeds the antenna the
 * distance from the bonfire to the nearest unlit lantern. Either ending shows its text and moves
 * to a finished state in which an Action button reloads SampleScene. The win check comes first, so
 * if both happen in the same frame the game counts as won.
 */
using UnityEngine;
using UnityEngine.SceneManagement;  // シーン遷移用
using UnityEngine.UI;

/// <summary>
/// ゲーム全体を管理するクラス
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField] private Lantern[] refLantern = new Lantern[LANTERN_COUNT];
    [SerializeField] private Bonfire refBonfire;            // たき火
    [SerializeField] private AntennaLight refAntenna;       // 脱出機
    [SerializeField] private Text refGameOverUI;            // ゲームオーバー表示
    [SerializeField] private Text refGameCompleteUI;        // ゲームクリア表示
    const int LANTERN_COUNT = 4;
    [SerializeField] private float m_distanceToLantern;

    // ゲームの現在の状態
    enum GameState
    {
        GAME_STATE_PLAYING = 0,
        GAME_STATE_FINISHED = 1,
    }
    private GameState m_state;  // ゲーム状態

    // Use this for initialization
    void Start()
    {
        refGameOverUI.enabled = false;
        refGameCompleteUI.enabled = false;
        m_state = GameState.GAME_STATE_PLAYING;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_state)
        {
            case GameState.GAME_STATE_PLAYING:
                // ゲーム続行中
                bool allLit = true;
                foreach (var lantern in refLantern)
                {
                    // Empty slots are skipped, so they never block the win; an array holding only
                    // nulls counts as all lit.
                    if (lantern == null) continue;
                    if (!lantern.isLit)
                    {
                        allLit = false;
                        break;
                    }
                }
                if (allLit)
                {
                    // アンテナゲージMAX
                    refGameCompleteUI.enabled = true;   // ゲームクリア表示
                    // This reload check acts only on the frame the win is detected; after that the
                    // finished state handles the buttons.
                    if (Input.GetButtonDown("Action1") || Input.GetButtonDown("Action2"))	
                    {
                        SceneManager.LoadScene("SampleScene");                        
                    }
                    m_state = GameState.GAME_STATE_FINISHED;
                }
                else if (refBonfire.GetBonfireState() == Bonfire.BonfireState.BONFIRE_STATE_VANISHED)
                {
                    // たき火消滅
                    refGameOverUI.enabled = true;   // ゲームオーバー表示
                    m_state = GameState.GAME_STATE_FINISHED;
                }
                else
                {
                    updateDistanceToLantern();
                    // The distance is pushed only while play continues, so after an ending the
                    // antenna keeps its last distance.
                    refAntenna.setDistanceToLantern( m_distanceToLantern );
                    if(Input.GetKeyDown(KeyCode.Escape))
                    {
                        Application.Quit(); // ゲームを終了する
                    }
                }
                break;

            case GameState.GAME_STATE_FINISHED:
                if (Input.GetButtonDown("Action1") || Input.GetButtonDown("Action2"))	
                {
                    SceneManager.LoadScene("SampleScene");                        
                }
                break;
        }
    }

    /// <summary>
    /// 点灯していない灯りとたき火との距離を更新する
    /// </summary>
    private void updateDistanceToLantern()
    {
        // The start value is above every blink distance, so with no unlit lantern left the antenna
        // shows level 0. Distance is measured in the XY plane; unlit lanterns 12 and 7 away give
        // 7, which the antenna maps to level 2.
        float distance = 9999999.0f;
        foreach (var lantern in refLantern)
        {
            if (lantern == null) continue;
            if (!lantern.isLit)
            {
                Vector2 vFire = refBonfire.gameObject.transform.position;
                Vector2 vLantern = lantern.transform.position;
                float posDistance = (vFire - vLantern).magnitude;
                if( posDistance < distance )
                {
                    distance = posDistance;
                }
            }
        }
        m_distanceToLantern = distance;
    }
}
