/*
 * Each frame, shows or hides this sprite depending on whether the hero is past a set X and/or Z
 * coordinate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IsoLevelSorter : MonoBehaviour
{
    public GameObject Hero;
    public bool _Hor;
    public bool _Vert;

    public float _X;
    public float _Z;

    private float HeroX;
    private float HeroZ;
    SpriteRenderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        HeroX = Hero.transform.position.x;
        HeroZ = Hero.transform.position.z;

        // With both flags, the hero must pass both limits; with only _Hor, just X counts;
        // otherwise, including when neither flag is set, only Z is tested. The test is strict, so
        // at exactly _X the sprite hides.
        if (_Hor && _Vert)
        {
            if (HeroX > _X && HeroZ > _Z)
                rend.enabled = true;
            else
                rend.enabled = false;
        }
        else if (_Hor)
        {
            if (HeroX > _X)
                rend.enabled = true;
            else
                rend.enabled = false;
        }
        else
        {
            if (HeroZ > _Z)
                rend.enabled = true;
            else
                rend.enabled = false;
        }
    }
}
