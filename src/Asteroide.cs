/*
 * Gives an asteroid six hit points, shrinking it with each trigger contact and hiding it at zero;
 * init restores it.
 */
using UnityEngine;

public class Asteroide : MonoBehaviour
{
    float vita;
    public GameObject boom;
    // Start is called before the first frame update
    void Start()
    {
        vita=6;
        transform.localScale=new Vector3(vita/3,vita/3,vita/3);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void init()
    {
        vita=6;
        GetComponent<MeshRenderer>().enabled=true;
        GetComponent<BoxCollider>().enabled=true;
        transform.GetChild(0).GetComponent<MeshRenderer>().enabled=true;
        transform.localScale=new Vector3(vita/3,vita/3,vita/3);
    }
    void OnTriggerEnter(Collider col)
    {
        // Only bullets are destroyed, but any trigger contact spawns an explosion and costs a hit
        // point.
        if(col.tag=="bulletP"||col.tag == "bulletE")
        {
            Destroy(col.gameObject);
        }
        GameObject inst_boom = Instantiate(boom,GetComponent<Transform>());
        inst_boom.transform.localPosition = Vector3.zero;
        vita--;
        // Six whole decrements from 6 land exactly on 0, and the disabled collider then stops
        // further hits.
        if(vita==0)
        {
            GetComponent<MeshRenderer>().enabled=false;
            transform.GetChild(0).GetComponent<MeshRenderer>().enabled=false;
            GetComponent<BoxCollider>().enabled=false;
        }
        else{
            // Scale is vita/3, so the second hit leaves vita 4 and a scale of about 1.33.
            transform.localScale=new Vector3(vita/3,vita/3,vita/3);
        }
    }
}
