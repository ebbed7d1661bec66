using UnityEngine;

/// <summary>
/// Hands the foreground video's play time and loop count sliders on to its layer.
/// </summary>
public class ForegroundVideoPlaySettings : MonoBehaviour
{
    public MovieBackgroundHolder Holder;
    public TimeLine TimeLine;
    public VideoLoopCountController LoopCount;

    void Start()
    {
        LoopCount.initData(0);
        Holder.onMovieTextureChanged.AddListener(movie => TimeLine.initData(Holder.MovieDuration));
    }

    public void OnTimeLineValueChanged(float v)
    {
        Holder.PlayTime = v;
    }

    public void OnLoopCountChanged(float v)
    {
        Holder.LoopCount = (int)v;
    }
}
