/*
 * Deploys an evacuation slide from an aircraft door, then spawns evacuating people at its foot.
 * Inflate loads the slide prefab under this object, starts its animation and records the ground
 * height. After a random delay, Update tilts the slide's first part about its local z axis at an
 * accelerating speed until the end point reaches the ground or the angle hits 90 degrees;
 * SetGrounded then snaps the end point to the ground. From then on a person spawns about every
 * three seconds and runs outward past the slide's end, with at most ten alive at once, until
 * KillAll destroys everything created.
 */
using System.Collections.Generic;
using UnityEngine;

public class SliderType : MonoBehaviour {
    public string sliderType = "1";
    public float sliderSize = 1f;
    public float escapeDistance = 4f;
    /// <summary>
    /// Once set, Update stops all inflation and spawning for good.
    /// </summary>
    public bool killMe = false;
    public float sliderRotation = 0;

    /// <summary>
    /// Degrees per second of tilt; it starts small and grows during inflation.
    /// </summary>
    float inflateSpeed = 0.1f;
    /// <summary>
    /// Seconds to wait after Inflate before the tilt begins; Inflate replaces this with a random
    /// value.
    /// </summary>
    float inflateTime = 1.0f;
    float sAngle;
    float inflateDirection = 1;
    bool inflated = false;
    bool grounded = false;

    /// <summary>
    /// World height of the ground, passed to Inflate; the slide's end and the shadow are both
    /// placed 0.02 above it.
    /// </summary>
    float groundAlt = 0f;
    Transform sliderTransform;
    GameObject targetPoint;
    GameObject sliderObject;
    /// <summary>
    /// peopleList and clothMaterial are parallel lists: entry i of each belongs to the same person,
    /// so they must be added to and removed from together.
    /// </summary>
    List<GameObject> peopleList = new List<GameObject>();
    List<Renderer> clothMaterial = new List<Renderer>();
    AudioSource airAudio;
    /// <summary>
    /// Cap on live people; spawning one more removes the oldest.
    /// </summary>
    int maxCharacters = 10;
    float peopleTime;
    /// <summary>
    /// Where each person starts running, set by SetGrounded to this object's position raised by
    /// 0.02.
    /// </summary>
    Vector3 startPoint;
    public bool isRear;

    // Update is called once per frame
    void Update() {
        if (!MainVars.GamePaused) {
            // Nothing happens until Inflate succeeds with an Animator present, and KillAll ends
            // everything.
            if (inflated && targetPoint != null && !killMe) {
                if (grounded) {
                    //GENERATE PEOPLE
                    peopleTime -= Time.deltaTime;
                    if (peopleTime <= 0f) {
                        // Reset to a random 2.9–3.1 s so spawns are not perfectly regular.
                        peopleTime = Random.Range(2.9f, 3.1f);
                        NewPeople();
                    }
                } else {
                    if (inflateTime <= 0f) {
                        // Reaching the ground ends the tilt early, even if the angle is below 90.
                        if (targetPoint.transform.position.y <= groundAlt) { //IF IT TOUCHES THE GROUND, BE SURE IT IS COMPLETE VERTICAL
                            SetGrounded();
                        } else {
                            if (targetPoint.transform.position.y > groundAlt) {
                                // Integrated every frame using the current speed.
                                sAngle += inflateSpeed * Time.deltaTime;

                                if (sAngle > 90f) {
                                    sAngle = 90f;
                                }
                                sliderTransform.localEulerAngles = new Vector3(0f, 0f, sAngle);

                                if (sAngle >= 90f) {
                                    SetGrounded();
                                }

                                if (inflateDirection > 0) {
                                    // The speed grows by twice itself per second, so roughly
                                    // exponentially: starting from 0.1 and an angle of 0, the
                                    // slide reaches 90 degrees after about 3.7 s, when the speed
                                    // is near 180 degrees per second.
                                    inflateSpeed = inflateSpeed + (inflateSpeed * 2f) * Time.deltaTime;
                                } else {
                                    inflateSpeed = inflateSpeed - (inflateSpeed / 2f) * Time.deltaTime;
                                    if (inflateSpeed < 2f) {
                                        SetGrounded();
                                    }
                                }

                            } else {
                                inflateDirection = -1;
                                inflateSpeed = inflateSpeed - (inflateSpeed / 2f) * Time.deltaTime;

                                sAngle -= inflateSpeed * Time.deltaTime;
                                sliderTransform.localEulerAngles = new Vector3(0f, 0f, sAngle);

                                if (inflateSpeed < 5f) {
                                    SetGrounded();
                                }
                            }
                        }
                    } else {
                        // The delay counts down first; the tilt starts on the frame after it
                        // reaches 0.
                        inflateTime -= Time.deltaTime;
                        if (inflateTime <= 0f) {
                            inflateTime = 0f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once per slide, so calls after a successful inflation do nothing; a slide marked isRear
    /// only opens when enableRear is true.
    /// </summary>
    public void Inflate(float gnd, bool enableRear) {
        if (!inflated) {
            if (!isRear || enableRear) {
                inflateTime = Random.Range(1.0f, 1.7f);
                groundAlt = gnd;
                // The prefab name is "Slider" plus sliderType, so the default is "Slider1"; a
                // missing prefab leaves the slide undeployed.
                sliderObject = ResourceData.ObjectLoad("Aircraft/Sliders/Slider" + sliderType, transform);
                if (sliderObject != null) {
                    // An optional child named Door is switched on when the slide appears.
                    Component doorObject = transform.Find("Door");
                    if (doorObject != null) {
                        doorObject.gameObject.SetActive(true);
                    }
                    sliderObject.transform.localPosition = new Vector3(0f, 0f, 0f);

                    // Scaled in X and Y only; Z stays at 1.
                    sliderObject.transform.localScale = new Vector3(sliderSize, sliderSize, 1f);
                    sliderObject.transform.localEulerAngles = new Vector3(0f, sliderRotation, 0f);
                    sliderTransform = sliderObject.transform.Find("Part1").transform;
                    // The tilt starts from the prefab's own angle, not from 0.
                    sAngle = sliderTransform.localEulerAngles.z;
                    // The end point sits at the tip of the nested Part1/Part2/Part3 chain, so it
                    // moves as Part1 rotates; these children must exist in the prefab.
                    targetPoint = sliderObject.transform.Find("Part1").transform.Find("Part2").transform.Find("Part3").transform.Find("EndPoint").gameObject;
                    airAudio = sliderObject.GetComponent<AudioSource>();
                    Animator sldrAnimator = sliderObject.GetComponent<Animator>();

                    Vector3 shadPos = sliderObject.transform.Find("Shadow").gameObject.transform.position;
                    // The shadow is moved to just above the ground, wherever the slide hangs.
                    shadPos.y = groundAlt + 0.02f;
                    sliderObject.transform.Find("Shadow").gameObject.transform.position = shadPos;


                    if (sldrAnimator != null) {
                        sldrAnimator.SetTrigger("INFLATE");
                        if (airAudio != null) {
                            // The air sound starts 2.1 s later.
                            airAudio.PlayDelayed(2.1f);
                        }
                        // Only set when an Animator exists, so a prefab without one never enters
                        // the Update sequence.
                        inflated = true;
                    }

                }
            }
        }
    }

    /// <summary>
    /// killMe is set first so that Update stops using the objects being destroyed.
    /// </summary>
    public void KillAll() {
        killMe = true;
        if (sliderObject != null) {
            Destroy(sliderObject);
        }
        for (int i = 0; i < peopleList.Count; i++) {
            DestroyPeople(i);
        }
    }

    /// <summary>
    /// Destroys the material instances first, then the Renderer, then the person; the copies
    /// returned by Renderer.materials are not freed along with their object.
    /// </summary>
    void DestroyPeople(int paxIndex) {
        if (peopleList != null) {
            if (peopleList[paxIndex] != null) {

                //AUTODESTRUCT
                for (int j = 0; j < clothMaterial[paxIndex].materials.Length; j++) {
                    Destroy(clothMaterial[paxIndex].materials[j]);
                }
                Destroy(clothMaterial[paxIndex]);

                Destroy(peopleList[paxIndex]);
            }
        }
    }

    void SetGrounded() {
        Vector3 finalPos = transform.position;
        // Runs when the tilt finishes; it fixes where people start running and places the end
        // point.
        Vector3 gndTarget = targetPoint.transform.position;
        finalPos.y = finalPos.y + 0.02f;
        gndTarget.y = groundAlt + 0.02f;
        startPoint = finalPos;
        // Sets the end point's world position directly, overriding the position produced by the
        // rotation.
        targetPoint.transform.position = gndTarget;
        grounded = true;
    }

    void NewPeople() {
        int i;

        // Removes index 0 from both lists so their order stays aligned.
        if (peopleList.Count >= maxCharacters) {
            DestroyPeople(0);
            peopleList.RemoveAt(0);
            clothMaterial.RemoveAt(0);
        }
        // Heading of the line from startPoint to the slide's end.
        float tAng = CalcAbsoluteAng(targetPoint.transform.position, startPoint);
        float tDist = Random.Range(escapeDistance, escapeDistance + 2f);
        // Each person runs escapeDistance to escapeDistance + 2 units beyond the end, within ±3
        // degrees of the heading, so the crowd fans out slightly.
        float tAngFinal = Random.Range(tAng - 3f, tAng + 3f);

        Vector3 ResultPoint;
        // Index the new person will have once added.
        i = peopleList.Count;

        ResultPoint = DegreesXY(tAngFinal, tDist, targetPoint.transform.position);
        // Random.Range(0, 10) yields 0–9, so values 6–9 give a male character 40% of the time and
        // a female one 60%.
        if (Random.Range(0, 10) > 5) {
            peopleList.Add(ResourceData.ObjectLoad("Characters/EvacuateMale", transform));
            clothMaterial.Add(peopleList[i].transform.Find("Object").transform.Find("H_DDS_CrowdRes").gameObject.GetComponent<Renderer>());
            // Setting the offset on materials[0] gives this renderer its own material copy, so
            // each person can wear a different cloth cell.
            clothMaterial[i].materials[0].SetTextureOffset("_MainTex", ResourceData.GetPeopleCloth());
        } else {
            peopleList.Add(ResourceData.ObjectLoad("Characters/EvacuateFemale", transform));
            clothMaterial.Add(peopleList[i].transform.Find("Object").transform.Find("H_DDS_CrowdRes").gameObject.GetComponent<Renderer>());
            clothMaterial[i].materials[0].SetTextureOffset("_MainTex", ResourceData.GetPeopleCloth());
        }

        EvacuateControl newPax = peopleList[i].transform.GetComponent<EvacuateControl>();
        // Hands the person its start, the slide's end and its final destination.
        newPax.PaxStart(startPoint, targetPoint.transform.position, ResultPoint);

    }

    /// <summary>
    /// Returns the signed angle in degrees of src - dst measured from +Z, positive toward +X. A
    /// direction along +X crosses forward to point down, giving +90. Mathf.Sign(0) is 1, so a
    /// direction straight along -Z gives -180.
    /// </summary>
    float CalcAbsoluteAng(Vector3 src, Vector3 dst) {
        float ang = Vector3.Angle(src - dst, Vector3.forward);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst, Vector3.forward))) * -1;
        return sign * ang;
    }

    /// <summary>
    /// Moves Rad units from tPos on the XZ plane along heading Degs. With the 90-degree shift, x
    /// gains Rad·sin(Degs) and z gains Rad·cos(Degs), so 0 points to +Z and 90 to +X, matching
    /// CalcAbsoluteAng; y is unchanged.
    /// </summary>
    Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos) {
        Vector3 finalDest = new Vector3(tPos.x, tPos.y, tPos.z);

        finalDest.x = tPos.x + Mathf.Cos((Degs - 90.0f) * Mathf.Deg2Rad) * Rad;
        finalDest.z = tPos.z - Mathf.Sin((Degs - 90.0f) * Mathf.Deg2Rad) * Rad;

        return finalDest;
    }
}
