using UnityEngine;

public class Arrow : MonoBehaviour
{

    public float m_Speed; //Variable for the arrow speed

    public Rigidbody2D rgbd;
    public Vector3 rotation;
    public bool fired;
    public float z_rotation;


    // Start is called before the first frame update
    void Start()
    {

       m_Speed = Random.Range(5f, 7f); //Arrow speed upon activation 
        rotation = new Vector3(0f, 0f, -0.5f);
        fired = true;

        //Rotates arrow
        z_rotation = Random.Range(85.3f, 110f);
        transform.rotation = Quaternion.Euler(new Vector3(0f,0f,z_rotation));
    }

    //Arrow update that moves, fires and rotates the arrow
    void Update()
    {

        
        if (fired == true)
        {
            // Velocity is reset every frame along -up, so the arrow follows its rotation. The
            // rotation turns 0.5 degrees each frame.
            rgbd.velocity = transform.up * -m_Speed;
            transform.Rotate(rotation);
        }

    }

    //making so arrow stops when collided
    void OnCollisionEnter2D()
    {
        // With simulation off and fired false, Update stops setting velocity and the arrow stays
        // where it hit.
        rgbd.isKinematic = true;
        rgbd.simulated = false;
        transform.position = transform.position;
        rotation = new Vector3(0f, 0f, 0f);
       m_Speed = 0;
        fired = false;
    }
}
