/*
 * Two line styles, Dotted and Solid; Dotted is zero, so it is the default.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Linq; using UnityEngine; using UnityEngine.UI;  
using UnityEngine.Events;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GameSparks.Api.Responses;

public enum LineState
{
    Dotted, Solid
}
