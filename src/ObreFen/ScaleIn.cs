/*
 * Grows from half size to 1.1 at 0.175 seconds (0.7 of 0.25), then settles back to full size by
 * 0.25 seconds.
 */
namespace ObreFen
{
    /// <summary>
    /// 弹出动画：0.25 秒内 0.5 → 1.1 → 1，结束后调 ActionCall 并移除自己
    /// </summary>
    public class ScaleIn : ScaleAnim
    {
        protected override float Duration { get { return 0.25f; } }
        protected override float From { get { return 0.5f; } }
        protected override float Peak { get { return 1.1f; } }
        protected override float PeakAt { get { return 0.7f; } }
        protected override float To { get { return 1f; } }
    }
}
