using UnityEngine;
using System.Collections;

public class SoundBlastGenerator : MonoBehaviour {

    public static SoundBlastGenerator instance;

    [SerializeField]
    GameObject minorTemplate;
    [SerializeField]
    GameObject majorTemplate;
    [SerializeField]
    GameObject medusaTemplate;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator PerformMajorClap(Vector3 origin, bool menu = false)
    {
        instance.StartCoroutine(PerformClap(origin, SoundBlast.Type.Major));
        yield return new WaitForSeconds(0.05f);//multple waves all at once to ensure collision
        instance.StartCoroutine(PerformClap(origin, SoundBlast.Type.Major));
        yield return new WaitForSeconds(0.05f);
        instance.StartCoroutine(PerformClap(origin, SoundBlast.Type.Major));
    }

    public IEnumerator PerformClap(Vector3 origin, SoundBlast.Type type, bool menu = false)
    {
        //Instantiates a clone of sphere prefab of color "type," expands it,
        //and then destroys it after a few seconds.

        GameObject tmp = null;
        float speed = 100;
        float radius = 50;

        switch (type)
        {
            case SoundBlast.Type.Menu:
                tmp = minorTemplate;//exact same as minor clap, but slower
                speed = 0.1f; //slow visual
                radius = 50;
                break;
            case SoundBlast.Type.Minor:
                tmp = minorTemplate;//little sphere, fast
                speed = 0.75f;
                radius = 25;
                break;
            case SoundBlast.Type.Major:
                tmp = majorTemplate;//huge sphere, slow.
                speed = 0.5f;
                radius = 50;
                break;
            case SoundBlast.Type.Medusa:
                tmp = medusaTemplate;//small small sphere, slow, but can hurt the player.
                speed = 0.5f;
                radius = 7.5f;
                break;
            default:
                break;
        }

        var sphere = Instantiate(tmp);
        sphere.transform.position = origin;
        sphere.transform.localScale = Vector3.zero;
        sphere.gameObject.SetActive(true);
        yield return null;

        float scale = 0;
        while(scale < radius)
        {
            if(Time.timeScale > 0)
            {
                sphere.transform.localScale = new Vector3(scale, scale, scale);
                scale += speed;
            }

            yield return null;
        }

        sphere.GetComponent<MeshRenderer>().enabled = false;
        sphere.GetComponent<SphereCollider>().enabled = false;
        yield return new WaitForSeconds(2);
        Destroy(sphere);
    }
}
