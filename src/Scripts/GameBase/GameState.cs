/*
 * Contract for a game state: GameManager creates it, calls Init and then Enter, and ticks it every
 * frame through Update with the frame's delta time. The type enum has only EGST_Play.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 游戏状态类型
    /// </summary>
    public enum EGameStateType
    {
        EGST_Play,
    }

    /// <summary>
    /// 游戏状态
    /// </summary>
    public interface GameState
    {
        EGameStateType StateType { get; }

        void Init();

        void Destroy();

        void Enter();

        void Exit();

        void Update(float fTick);

        void FixedUpdate(float fTick);

        void LateUpdate(float fTick);
    }
}
