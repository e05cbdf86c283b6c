// Stand-in for the SimpleAnimation component: it remembers the state it was told to play, which the
// printed screen shows. There are no clips to run.
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public string playing;

    public void Play(string stateName)
    {
        playing = stateName;
    }

    internal override string Show() => "anim " + playing;
}
