/*
 * Pool of AudioSources for DoctorAudio, on its AudioSourcePool object. GetInstance hands out a
 * source that is not playing, creating one when all are busy; sources destroyed with the object
 * they followed are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.DoctorAudio.Pool
{
    public class DoctorAudioPool : MonoBehaviour
    {
        private readonly List<DoctorAudioInstance> m_instances = new List<DoctorAudioInstance>();
        private int m_created;

        public IList<DoctorAudioInstance> Instances
        {
            get { return m_instances; }
        }

        public DoctorAudioInstance GetInstance()
        {
            m_instances.RemoveAll(i => i.Source == null);

            for (int i = 0; i < m_instances.Count; i++)
            {
                if (m_instances[i].IsFree)
                {
                    return m_instances[i];
                }
            }

            var instance = new DoctorAudioInstance(transform, m_created++);
            m_instances.Add(instance);
            return instance;
        }
    }
}
