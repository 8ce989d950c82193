using UnityEngine;

public class DestinationPlayer : MonoBehaviour
{
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Needs an AudioSource on this object; the sound plays when an enemy reaches the destination.
    /// </summary>
    public void playHurtSound()
    {
        source.Play();
    }


}
