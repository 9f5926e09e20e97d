/*
 * Swells to 1.1 at 0.06 seconds (0.3 of 0.2), then shrinks to zero by 0.2 seconds, after which the
 * original scale is restored.
 */
namespace ObreFen
{
    /// <summary>
    /// 收起动画：0.2 秒内 1 → 1.1 → 0，结束后还原大小、调 ActionCall（通常关闭界面）并移除自己
    /// </summary>
    public class ScaleOut : ScaleAnim
    {
        protected override float Duration { get { return 0.2f; } }
        protected override float From { get { return 1f; } }
        protected override float Peak { get { return 1.1f; } }
        protected override float PeakAt { get { return 0.3f; } }
        protected override float To { get { return 0f; } }
    }
}
