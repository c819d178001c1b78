// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (engine not available here).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        internal override bool alive { get { return !destroyed && m_GameObject != null; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

        internal void DestroyComponent()
        {
            // Destroying a Transform returns silently in this stub. Unity also keeps the
            // Transform, but it logs an error.
            if (this is Transform) return;
            if (this is MonoBehaviour mb)
            {
                if (m_GameObject != null && !Engine.loading) mb.Sleep();
                else mb.StopAllCoroutines();
                if (mb.awoken) Engine.Send(mb, "OnDestroy");
            }
            m_GameObject?.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && alive && m_GameObject.activeInHierarchy)
                {
                    if (value) mb.Wake(null);
                    else if (mb.enabledCalled) { mb.enabledCalled = false; Engine.Send(mb, "OnDisable"); }
                }
            }
        }

        /// <summary>
        /// In Unity, isActiveAndEnabled is public to game code. In this stub it is internal, so
        /// only the stub engine can read it.
        /// </summary>
        internal bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
    }
}
