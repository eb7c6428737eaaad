/*
 * Unity component that holds an audio clip, a car reference, drift and drive volume and pitch
 * settings, and two private fields.
 */
using UnityEngine;

public class ParticlesSound : MonoBehaviour
{
    public AudioClip driftParticles;
    public CarController2D carController;

    public float driftVolume;
    public float driftPitch;
    public float driveVolume;
    public float drivePitch;
    public float drivePeriod;

    public float lerpValue;

    private AudioSource particles;
    private float driftage;
}
