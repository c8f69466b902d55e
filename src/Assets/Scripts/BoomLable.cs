/*
 * Picks a random entry from labels at start and applies its text, font size and position to the
 * text mesh and its shadow.
 */
using System;
using UnityEngine;

public class BoomLable : MonoBehaviour
{
    public TextMesh text;
    public TextMesh shadow;

    public Lable[] labels;
    public int currlable;

    [Serializable]
    public struct Lable
    {
        public string text;
        public int fontSize;
        public Vector2 pos;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the upper bound, so the index is always a valid element of
        // labels.
        currlable = UnityEngine.Random.Range(0, labels.Length);
        SetLable(labels[currlable]);
    }

    void Update()
    {

    }

    public void SetLable(Lable lable)
    {
        // Only the main text moves; the shadow keeps its own position but copies the size and
        // string.
        text.transform.localPosition = lable.pos;
        shadow.fontSize = text.fontSize = lable.fontSize;
        shadow.text = text.text = lable.text;
    }
}
