/*
 * Fills three city sub-locations with eight animal prefabs, each picked at random and none
 * repeated, and moves them again when the player returns. SpawnAnimals gets the prefab indices
 * from GetAnimalList. It then creates each animal at a spot from SetAnimalPosition, giving each
 * one a different depth. Any CubicleSleepTime on an animal then decides whether it shows.
 * ResetAnimalPositions works on the spawnedAnimals list that SpawnAnimals fills, so SpawnAnimals
 * must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityAnimal : MonoBehaviour
{
    /// <summary>
    /// Indices into _animals, one for each animal to spawn, with no repeats. Each GetAnimalList
    /// call rebuilds it.
    /// </summary>
    public List<int> _animalList;
    public GameObject[] _animals;
    public List<GameObject> spawnedAnimals;
    public bool spawned;
    /// <summary>
    /// Running depth. It is reset to -0.06 before each pass, so the first animal sits at -0.07.
    /// </summary>
    public float z = -0.06f;

    //Spawns animals into the city
    public void SpawnAnimals()
    {
        // The list is created even when the location check fails, so outside the city it stays
        // empty and ResetAnimalPositions has nothing to move.
        spawnedAnimals = new List<GameObject>();

        //Only if the player is in the city, the animals are in
        if (GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_CityHub ||
            GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_Mall ||
            GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_TrainStation)
        {
            // GetAnimalList draws distinct indices, so _animals needs at least this many prefabs.
            int numberOfAnimals = 8;

            GetAnimalList(numberOfAnimals);
            z = -0.06f;
            for (int i = 0; i < numberOfAnimals; i++)
            {
                //Infront of each other
                z -= 0.01f;
                
                // Worked depth: i = 0 gets z = -0.07 and i = 7 gets z = -0.14, give or take float
                // rounding.
                spawnedAnimals.Add(Instantiate(_animals[_animalList[i]], SetAnimalPosition(z), Quaternion.identity));
                
                // An animal without a CubicleSleepTime stays active. One with it can be switched
                // off by Roll based on the hour, save progress and chance.
                if (spawnedAnimals[spawnedAnimals.Count - 1].GetComponent<CubicleSleepTime>() != null)
                {
                    //Set if they are allowed to be in the scene
                    spawnedAnimals[spawnedAnimals.Count - 1].GetComponent<CubicleSleepTime>().Roll();
                }
                
            }

            // Only set when an area matched and the animals were actually created.
            spawned = true;

        }
    }
    //Called when the player returns to the area
    public void ResetAnimalPositions()
    {
        z = -0.06f;
        for (int i = 0; i < spawnedAnimals.Count; i++)
        {
            z -= 0.01f;

            // Integer Range leaves out the upper bound, so this is 0 or 1. AnimalMoving takes it
            // as the new direction.
            int random = UnityEngine.Random.Range(0, 2);
            spawnedAnimals[i].GetComponent<AnimalMoving>().SetDirection(random);
            // The position is rolled again for the current sub-location, so returning to a
            // different city area moves the animals there.
            spawnedAnimals[i].transform.position = SetAnimalPosition(z);
            //resets visibility
            spawnedAnimals[i].GetComponent<AnimalMoving>()._entryTime = 0;
        }
    }

    /// <summary>
    /// Picks a random x within the current area's strip and a fixed floor height. The Mall picks
    /// one of two heights by coin flip. Outside the three areas both x and y stay 0.
    /// </summary>
    public Vector3 SetAnimalPosition(float _z = 0)
    {
        float x = 0;
        float y = 0;
        //Sets the position based on where the player is
        if (GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_CityHub)
        {
            // Float Range includes both ends, so x falls anywhere from -160 to -141.
            x = UnityEngine.Random.Range(-160f, -141f);
            y = -4.328f;
        }
        else if (GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_TrainStation)
        {
            x = UnityEngine.Random.Range(-207f, -197f);
            y = -4.188f;
        }
        else if (GameManager.instance.GetCurrentActivity().location == GameManager.SubLocation.GreatCity_Mall)
        {
            x = UnityEngine.Random.Range(-220f, -212f);
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 1)
            {
                y = -2.252f;
            }
            else
            {
                y = -4.192f;
            }
        }

        return new Vector3(x, y, _z);
    }

    //generates a unique list of random animals
    public void GetAnimalList(int _amount)
    {
        // If a draw repeats an index already chosen, the recursive call starts a fresh list and
        // this call returns. The finished list therefore holds _amount distinct indices from 0 to
        // _animals.Length - 1.
        _animalList = new List<int>();

        for (int i = 0; i < _amount; i++)
        {
            int random = UnityEngine.Random.Range(0, _animals.Length);

            if (_animalList.Count == 0)
            {
                _animalList.Add(random);
            }
            else if (_animalList.Count < _amount)
            {
                for (int j = 0; j < _animalList.Count; j++)
                {
                    if (random == _animalList[j])
                    {
                        GetAnimalList(_amount);
                        return;
                    }
                }
                _animalList.Add(random);
            }
            else
            {
                return;
            }
        }
    }


}
