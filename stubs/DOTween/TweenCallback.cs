// Stand-in for DOTween's TweenCallback delegates (DOTween is not available here; the game's TweenController does the tweening).
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}
