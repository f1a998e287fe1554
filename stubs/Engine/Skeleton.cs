// Stand-in for the Unity engine: the types the game names, computing what its callers need and drawing nothing.
namespace UnityEngine
{
    public class Object { }
    public class Component { }
    public class Behaviour { }
    public class MonoBehaviour { }
    public class GameObject { }
    public class Transform { }
    public class RectTransform { }
    public class Camera { }
    public class Material { }
    public class Shader { }
    public class Texture { }
    public class Texture2D { }
    public class RenderTexture { }
    public class Mesh { }
    public class MeshFilter { }
    public class MeshRenderer { }
    public class Renderer { }
    public class SkinnedMeshRenderer { }
    public class Font { }
    public class Light { }
    public class Animator { }
    public class AudioSource { }
    public class AudioClip { }
    public class Resources { }
    public class WWW { }
    public class PlayerPrefs { }
    public class Coroutine { }
    public class WaitForSeconds { }
    public class YieldInstruction { }
    public class GL { }
    public class Graphics { }
    public class SystemInfo { }
    public class TextAsset { }
    public class Sprite { }
    public class SpriteRenderer { }
    public class ParticleSystem { }
    public class Canvas { }
    public class Debug { }
    public class Time { }
    public class Input { }
    public class Screen { }
    public class Application { }
    public class Mathf { }
    public class Random { }
    public struct Vector2 { }
    public struct Vector3 { }
    public struct Vector4 { }
    public struct Quaternion { }
    public struct Color { }
    public struct Color32 { }
    public struct Rect { }
    public struct Matrix4x4 { }
    public struct Touch { }
    public struct CharacterInfo { }
    public struct AnimatorStateInfo { }
    public enum TouchPhase { }
    public enum KeyCode { }
    public enum RuntimePlatform { }
    public enum CameraClearFlags { }
}
namespace UnityEngine.UI
{
    public class Text { }
    public class Image { }
    public class RawImage { }
    public class Button { }
    public class CanvasScaler { }
}
