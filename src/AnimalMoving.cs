using UnityEngine;

public class AnimalMoving : MonoBehaviour
{
    #region public
    public float speed;      //values of how fast the animals move
    public int _entryTime; //variable of entry time in the trainstation scene of the rabbits
    public float boundsMinX;
    public float boundsMaxX;
    #endregion
    #region private
    private float trueSpeed;
    public int direction = 0;
    private float timer;
    #endregion

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        //check if it reached left orright boundary
        if(gameObject.transform.position.x >= boundsMaxX || gameObject.transform.position.x <= boundsMinX)
        {
            // Runs whenever the animal is on or past a bound. SetDirection places it 0.5 inside a
            // bound, so the check does not fire again on the next frame.
            ReachedLocation();
        }
        //if timer has reached its value of entry time then it will move
        if(timer >= _entryTime)
        transform.position += Vector3.right * trueSpeed * Time.deltaTime;

    }
    public void ReachedLocation()
    {
        timer = 0;
        // The int Range excludes its max, so the pause is 5 to 11 whole seconds.
        _entryTime = UnityEngine.Random.Range(5, 12);
        if(direction == 0)
        {
            SetDirection(1);
        }
        else
        {
            SetDirection(0);
        }
    }

    /// <summary>
    /// dir 1 starts at minX + 0.5 and moves right. Any other value starts at maxX - 0.5 and moves
    /// left. Bounds come from the current sub-location; locations not listed keep the previous
    /// bounds.
    /// </summary>
    public void SetDirection(int dir)
    {
        switch (GameManager.instance.GetCurrentActivity().location)
        {
            case GameManager.SubLocation.GreatCity_CityHub:
                //sets boundaires of moving
                boundsMinX = -162f;
                boundsMaxX = -139.813f;
                break;
            case GameManager.SubLocation.GreatCity_TrainStation:  //this is the section of the greater city this activity happens in
                boundsMinX =  -209.13f;
                boundsMaxX = -196.27f;
                break;
            case GameManager.SubLocation.GreatCity_Mall: //this is the section of the greater city this activity happens in
                boundsMinX = -221;
                boundsMaxX = -212;
                break;
        }

        direction = dir;
        if (direction == 1)
        {
            //moving right
            trueSpeed = speed;
            // Negative x scale mirrors the sprite for rightward movement.
            transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            transform.position = new Vector3(boundsMinX + 0.5f, transform.position.y, transform.position.z);
        }
        else
        {
            //moving left
            trueSpeed = -speed;
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            transform.position = new Vector3(boundsMaxX - 0.5f, transform.position.y, transform.position.z);
        }
    }
}
