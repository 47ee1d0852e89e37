/// <summary>
/// 教学地图
/// </summary>
public class StudyCard : PaintCard
{
    void Start()
    {
        // CardManager sets up the study card once, when this card starts.
        CardManager.Instance.StudyCardInit();
    }

    public void LoadMainCard()
    {
        CardManager.Instance.LoadMainCard(loadPanel);
    }
}
