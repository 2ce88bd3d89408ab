/*
 * Builds a vehicle by collecting the mesh names of every part the vehicle selects, merging those
 * meshes onto the bike prefab, then initializing its locomotion and placing it at the origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Factorys
{
    public class PlayerFactory
    {
        public delegate GameObject CreateFunc(DriverParameter driver, VehicleParameter vehicle);


        public GameObject GetPlayer(DriverParameter driver, VehicleParameter vehicle)
        {
            // Get all part names
            var merge_names = new List<string>();
            for (int i = 0; i < Database.PartTypeCount; ++i)
            {
                string part_name = vehicle.GetPart(i);

                Part vehicle_part = Database.PartLists(i).GetByName(part_name);
                // A prefabName may list several meshes separated by semicolons; empty entries are
                // dropped, so "A;;B;" yields A and B.
                string[] mesh_names = vehicle_part.prefabName.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);


                merge_names.AddRange(mesh_names);
            }

            var instance = BuildInstance(merge_names.ToArray());

            var locomotion = instance.GetComponent<ILocomotion>();
            locomotion.Initialize(vehicle.NormalizedLocomotionParam);

            // Temporarily hotwire
            var hack = (Locomotion3D)locomotion;
            // The cast throws if the locomotion is not a Locomotion3D; the renderers are taken
            // from under the MeshMerger, which includes the merged mesh that BuildInstance just
            // created.
            hack.m_disableWhenRagdollMode = instance.GetComponentInChildren<MeshMerger>().GetComponentsInChildren<Renderer>();

            instance.transform.position = Vector3.zero;
            instance.transform.rotation = Quaternion.identity;
            return instance;
        }


        private GameObject BuildInstance(string[] meshNames)
        {
            GameObject original = Resources.Load<GameObject>("Prefabs/Bike");
            GameObject instance = UnityEngine.Object.Instantiate(original);

            MeshMerger merger = instance.GetComponentInChildren<MeshMerger>();
            merger.CreateMeshes(meshNames);

            return instance;
        }
    }
}
