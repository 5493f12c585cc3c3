/*
 * Shows a one-time highscore celebration during a run. OnPlay reads the saved highscore, places a
 * marker when it is above zero and clears the broken flag. OnAddScore checks the live score, and
 * the first time it passes the saved highscore it fires the marker effect and the worker's
 * ThumbsUp trigger, showing one of two sprites at random.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public Animator worker;
    public Sprite workerSprite, germanSprite;

    public static ScoreManager instance;

    private bool brokeHighscore;
    private int currentHighscore;

    private void Awake()
    {
        instance = this;
    }

    public void OnPlay()
    {
        currentHighscore = JalreTo.SaveGameSystem.instance.getHighScore();

        if(currentHighscore > 0)
        {
            HighscoreMarker.instance.PlaceMarker(currentHighscore * 0.75f, currentHighscore);
        }
        
        brokeHighscore = false;
    }

    public void OnAddScore()
    {
        int score = JalreTo.TorroDorArcade.instance.getScore();

        // A saved highscore of 0 never triggers this, so a player's first scoring run shows no
        // celebration.
        if (score > currentHighscore && currentHighscore != 0 && brokeHighscore == false)
        {
            HighscoreMarker.instance.BrokeHighscore();
            brokeHighscore = true;
            // Random.Range(0, 2) with ints returns 0 or 1, which gives each sprite an even chance.
            if (Random.Range(0, 2) == 0)
            {
                worker.GetComponent<SpriteRenderer>().sprite = workerSprite;
            }
            else
            {
                worker.GetComponent<SpriteRenderer>().sprite = germanSprite;
            }
            worker.SetTrigger("ThumbsUp");
        }

    }
}
