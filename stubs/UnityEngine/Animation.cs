// Stand-in for UnityEngine's Animator, ParticleSystem, Renderer and UnityEngine.AI's NavMeshAgent (engine; no clips, no mesh, no navmesh).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_NameHash;
        internal int m_TagHash;

        public bool IsName(string name)
        {
            // Only the exact name last passed to Play matches. Unity's IsName also accepts the
            // layer-qualified path, such as "Base Layer.Idle".
            return m_NameHash != 0 && m_NameHash == Animator.StringToHash(name);
        }

        public bool IsTag(string tag)
        {
            return m_TagHash != 0 && m_TagHash == Animator.StringToHash(tag);
        }
    }

    public struct AnimatorTransitionInfo
    {
        internal int m_NameHash;
        internal int m_UserNameHash;

        public bool IsName(string name)
        {
            return m_NameHash != 0 && m_NameHash == Animator.StringToHash(name);
        }

        public bool IsUserName(string name)
        {
            return m_UserNameHash != 0 && m_UserNameHash == Animator.StringToHash(name);
        }
    }

    // Keeps its parameters and the state last played. There is no controller: no clips, tags or transitions.
    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        internal HashSet<string> m_Triggers = new HashSet<string>();
        internal HashSet<int> m_States = new HashSet<int>();
        internal int m_CurrentState;

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return m_Bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            // A trigger stays set until ResetTrigger clears it, because no transition here
            // consumes it. In Unity, the transition that uses a trigger resets it.
            m_Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer and normalizedTime arguments are ignored, and GetCurrentAnimatorStateInfo
            // reports the new state at once. Unity applies Play on the animator's next update.
            m_CurrentState = StringToHash(stateName);
            m_States.Add(m_CurrentState);
        }

        // Only states that have been played are known.
        public bool HasState(int layerIndex, int stateID)
        {
            return m_States.Contains(stateID);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_NameHash = m_CurrentState };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        // CRC-32 of the name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }
    }

    public class ParticleSystem : Component
    {
        internal bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            SetPlaying(withChildren, true);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            SetPlaying(withChildren, false);
        }

        void SetPlaying(bool withChildren, bool playing)
        {
            m_Playing = playing;
            if (!withChildren)
            {
                return;
            }
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = playing;
            }
        }
    }

    public class Renderer : Component
    {
        internal Material m_Material;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    // This stub creates a blank material named after the object. Unity instead
                    // copies the shared material and names the copy after that material.
                    m_Material = new Material { name = name + " (Instance)" };
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }
}

namespace UnityEngine.AI
{
    // Moves in a straight line toward its destination at its speed each frame (there is no navmesh).
    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        internal Vector3 m_Destination;
        internal bool m_HasPath;
        internal Vector3 m_Velocity;

        public NavMeshAgent()
        {
            agents.Add(this);
        }

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        public bool autoBraking { get; set; } = true;

        public bool isStopped { get; set; }

        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return m_HasPath; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        internal static void StepAll(float deltaTime)
        {
            agents.RemoveAll(a => a.m_Destroyed);
            foreach (NavMeshAgent agent in agents.ToArray())
            {
                if (agent.enabled && agent.gameObject.activeInHierarchy)
                {
                    agent.Move(deltaTime);
                }
            }
        }

        void Move(float deltaTime)
        {
            m_Velocity = Vector3.zero;
            if (!m_HasPath || isStopped || deltaTime <= 0f)
            {
                return;
            }
            Vector3 toTarget = m_Destination - transform.position;
            float distance = toTarget.magnitude;
            if (distance <= 0.001f)
            {
                m_HasPath = false;
                return;
            }
            if (distance <= stoppingDistance)
            {
                return;
            }
            float step = System.Math.Min(speed * deltaTime, distance);
            Vector3 direction = toTarget / distance;
            transform.position = transform.position + direction * step;
            m_Velocity = direction * (step / deltaTime);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 0f)
            {
                // The agent's facing snaps to the direction of travel at once. Unity's agent turns
                // at its angularSpeed.
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
