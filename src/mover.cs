/*
 * Animates its object every frame, in the editor as well as in play mode, either spinning it about
 * one axis or sliding it back and forth along one axis from its starting position.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class mover : MonoBehaviour
{
    public bool rotate;
    public float travel = 3.0f;
    public float speed = 2.0f;
    public int direction = 0; // x=1, y=2, z =3 
    private Vector3 originalPosition;
    // Use this for initialization
    void Start()
    {
        originalPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {

        if (rotate == true)
        {
            // Rotation is speed degrees per second; a direction other than 1, 2 or 3 leaves the
            // object still.
            switch (direction)
            {
                case 1:
                    transform.Rotate(Time.deltaTime * speed, 0, 0);
                    break;
                case 2:
                    transform.Rotate(0, Time.deltaTime * speed, 0);
                    break;
                case 3:
                    transform.Rotate(0, 0, Time.deltaTime * speed);
                    break;
            }
        }

        if (rotate == false)
        {
            // Offset runs from 0 to 2 × travel, so with travel 3 the object swings between its
            // start and 6 units along the positive axis.
            float travelOffeset = (1 + Mathf.Sin(Time.time * speed)) * travel;
            switch (direction)
            {
                case 1:
                    transform.position = originalPosition + new Vector3(travelOffeset, 0, 0);
                    break;
                case 2:
                    transform.position = originalPosition + new Vector3(0, travelOffeset, 0);
                    break;
                case 3:
                    transform.position = originalPosition + new Vector3(0, 0, travelOffeset);
                    break;
            }
        }
    }
}
