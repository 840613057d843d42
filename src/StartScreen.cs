/*
 * Runs the start screen: it starts the comet intro, raises LogoStart and plays the start sound,
 * and when the comet reports the end of its path it resumes a saved tournament or loads the world
 * scene, then raises LogoEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    public static event EventHandler LogoStart = (a, b) => { };
    public static event EventHandler LogoEnd = (a, b) => { };

    [SerializeField]
    private List<GameObject> subTitleList = new List<GameObject>();
    public MoveTo mainComet;

    void Awake()
    {
        // Subscribed in Awake so the handler exists before Start launches the comet.
        MoveTo.CometAtEndOfPath += OnCometAtEnd;
    }

    void Start()
    {
        StartComet();

        LogoStart(this, null);

        SoundManager.Instance.PlaySound("StartScreen");
    }

    void OnDestroy()
    {
        MoveTo.CometAtEndOfPath -= OnCometAtEnd;
    }

    public void StartComet()
    {
        mainComet.MoveComet();
    }

    private void OnCometAtEnd(object sender, EventArgs e)
    {
        // The world scene is loaded only when no saved tournament was started; LogoEnd is raised
        // in both cases.
        if (!Singleton<TournamentManager>.Instance.StartSavedTournament())
            SceneLoader.Instance.LoadScene("WorldSceneNewV3");
        LogoEnd(this, null);
    }
}
