using UnityEngine;

/// <summary>
/// Marks the saved best score beside the tower. Hidden until ScoreManager places it at the start
/// of a run; hidden again once the run beats the best.
/// </summary>
public class HighscoreMarker : MonoBehaviour
{
    public static HighscoreMarker instance;

    /// <summary>
    /// Shows the best score; shown and hidden together with the marker.
    /// </summary>
    public UILabel label;

    void Awake()
    {
        instance = this;
        Show(false);
    }

    public void PlaceMarker(float height, int score)
    {
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
        label.text = "" + score;
        Show(true);
    }

    public void BrokeHighscore()
    {
        Show(false);
    }

    void Show(bool shown)
    {
        gameObject.SetActive(shown);
        label.gameObject.SetActive(shown);
    }
}
