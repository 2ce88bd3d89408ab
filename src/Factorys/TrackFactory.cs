/*
 * Instantiates a track's prefab and strips the "(Clone)" suffix Unity adds, so the instance keeps
 * the prefab's name.
 */
using UnityEngine;

namespace Factorys
{
    public class TrackFactory
    {
        public delegate GameObject CreateFunc(TrackParameter trackParams);

        public GameObject GetTrack(TrackParameter trackParams)
        {
            GameObject instance = UnityEngine.Object.Instantiate(trackParams.m_prefab);
            instance.name = instance.name.Replace("(Clone)", string.Empty);
            return instance;
        }
    }
}
