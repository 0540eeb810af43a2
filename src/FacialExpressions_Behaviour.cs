/*
 * Maps each of the three FaceType expressions to a material assigned on the component, so an
 * expression value can be turned into the face material to show.
 */
using UnityEngine;

public class FacialExpressions_Behaviour : MonoBehaviour {

    public enum FaceType {
        Normal,
        Sad,
        Angry
    }

    public string node_head;
    public Material face_normal;
    public Material face_sad;
    public Material face_angry;

    protected void OnChangeFace(FaceType face) {
    }

    Material FaceTypeToMaterial(FaceType face) {
        switch (face) {
            case FaceType.Normal: 
                return face_normal;
            case FaceType.Sad: 
                return face_sad;
            case FaceType.Angry: 
                return face_angry;
            // Integer values cast to FaceType outside the three named cases fall through here and
            // get the normal face.
            default:
                return face_normal;
        }
    }
}
