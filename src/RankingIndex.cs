/*
 * Holds the label and sprite references for one ranking row, which RankingManager clones and
 * fills.
 */
using UnityEngine;

public class RankingIndex : MonoBehaviour
{
    public UILabel playerName;
    public UILabel rank;
    public UILabel date;
    public UILabel point;
    public UILabel country;
    public UISprite countrySprite;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
