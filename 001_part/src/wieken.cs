[global::System.Serializable]
public partial class wieken : global::UnityEngine.MonoBehaviour {
    public float speed;
    public wieken() => speed = 4f;
    /// <summary>
    /// Adds speed degrees each frame, so spin rate depends on frame rate.
    /// </summary>
    public virtual void Update() => this.transform.Rotate(0f, 0f, speed);
}
