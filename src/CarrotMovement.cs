using UnityEngine;

public class CarrotMovement : MonoBehaviour
{
    #region public
    public Vector2 carrotPos;
    public GameObject pouch;
    public int x, y;
    public float speed = 0;
    #endregion

    #region private
    public bool force = true;
    #endregion

    void Start()
    {

    }

    private void OnEnable()
    {
        //generating the values for CarrotPos.x and CarrotPos.y so the carrot can shoot out in random direction
        x = UnityEngine.Random.Range(-20, 20);
        y = UnityEngine.Random.Range(20, 50);
        pouch = GameObject.FindGameObjectWithTag("carrotPos");

        Vector2 randomPos = new Vector2(x, y);
        //adding the randomPos as a force to the carrot so the carrot goes towards the position 
        // randomPos.
        GetComponent<Rigidbody2D>().AddForce(randomPos * 0.01f, ForceMode2D.Impulse);
    }

    void FixedUpdate()
    {
        // Homing starts once the carrot is falling. speed grows by the frame time each step and
        // serves as the Lerp fraction.
        if(GetComponent<Rigidbody2D>().velocity.y < -0.5f)
        {
            Vector2 DestroyPos = Vector2.Lerp(transform.position, new Vector2(pouch.transform.position.x, pouch.transform.position.y), speed += Time.deltaTime);
            GetComponent<Rigidbody2D>().MovePosition(DestroyPos);
        }

        // At a fraction of 0.3 the carrot counts as collected: two carrots are added and the
        // object is destroyed.
        if (speed >= 0.3f){
            GameManager.instance.AddCarrots(2);
            UIController.instance.CoinBounce();
            Destroy(this.gameObject);
        }   
    }
}
