/*
 * Describes one buildable rover part: its type data, adjustable properties, the grid cells it
 * occupies and a transform snapshot used for checkpoints. A Connector manages the FixedJoint2D
 * links that tie its rigidbody to neighbouring parts. SaveTransform captures the snapshot and
 * UpdateTransform writes it back, so restoring before any save moves the part to the origin with
 * identity rotation and unit scale. ConnectPart creates a joint on one part and records it in both
 * parts' connectors, which lets CanConnectParts and IsNearParts find an existing link from either
 * side.
 */
using RC.DataItem;
using System;
using System.Collections.Generic;
using UnityEngine;
using static RC.CarElement.Part;

namespace RC.CarElement
{
    /// <summary>
    /// Класс описывает конструкцию машины
    /// </summary>
    public class Part : MonoBehaviour
    {
        [SerializeField]
        private PartInfo info;
        [SerializeField]
        private PartProperties properties;

        [SerializeField]
        private Connector connector;

        /// <summary>
        /// описание занимаемых ячеек на карте сборки
        /// </summary>
        [SerializeField]
        public List<PartMatrixCell> PartMatrix = new List<PartMatrixCell>();

        /// <summary>
        /// Трансформ детали для чекпоинта.
        /// Сохранение детали при создании транса
        /// обновление транса, при востановлении конструкции по чекпоинту.
        /// </summary>
        private PartCheckPointData partTransformData = new PartCheckPointData(Vector3.zero, Quaternion.identity, Vector3.one);

        /// <summary>
        /// Starts as an empty lambda, so it can be invoked without subscribers or a null check.
        /// </summary>
        public Action<DestroyReason> OnPartDestroy = destroyReason => { };

        public PartInfo Info { get => info; }
        public PartProperties Properties { get => properties; set => properties = value; }
        public Connector Connector { get => connector; set => connector = value; }
        public float PartSize => 2.56f;

        private int partIndex;
        public int PartIndex { get => partIndex; set => partIndex = value; }
        private int id;
        public int Id { get => id; set => id = value; }

        private Vector2 moodResistance = Vector2.one;
        public Vector2 MoodResistance { get => moodResistance; set => moodResistance = value; }

        /// <summary>
        /// Position and rotation are world values but scale is localScale, so a restore reproduces
        /// the saved size only while the parent's scale is unchanged; the snapshot's connector
        /// field is not filled here.
        /// </summary>
        public void SaveTransform()
        {
            partTransformData.pos = transform.position;
            partTransformData.rot = transform.rotation;
            partTransformData.scale = transform.localScale;
        }
        
        public void UpdateTransform()
        {
            transform.position = partTransformData.pos;
            transform.rotation = partTransformData.rot;
            transform.localScale = partTransformData.scale;
        }

        [Serializable]
        public class PartMatrixCell
        {
            public int Xoffset;
            public int Yoffset;

            [HideInInspector]
            public RC.DataItem.PartSlot partSlot;

            public PartMatrixCell(int Xoffs, int Yoffs) { Xoffset = Xoffs; Yoffset = Yoffs; }

            /// <summary>
            /// Works on a copy of targetCell, so the target is unchanged and this instance's own
            /// offsets play no part. The angle is truncated to whole quarter turns: 90 gives 1, 135
            /// gives 1 and 180 gives 2, while anything below 90, negatives included, returns an
            /// unrotated copy. Example: (2, 1) at 90 becomes (-1, 2), and at 180 it becomes (-2,
            /// -1).
            /// </summary>
            public PartMatrixCell GetCellByRotation(float rotation, PartMatrixCell targetCell)
            {
                var cell = new PartMatrixCell(targetCell.Xoffset, targetCell.Yoffset);
                int count = (int)(rotation / 90);
                for (int i = 0; i < count; i++)
                {
                    rotateCell(cell);
                }
                return cell;
            }

            /// <summary>
            /// Maps (x, y) to (-y, x), a counter-clockwise quarter turn on a y-up grid; it changes
            /// the given cell in place and returns that same instance.
            /// </summary>
            private PartMatrixCell rotateCell(PartMatrixCell cell)
            {
                int cache_Xt = cell.Xoffset;
                int cache_Yt = cell.Yoffset;

                cell.Xoffset = -cache_Yt;
                cell.Yoffset = cache_Xt;

                return cell;
            }
        }
        
        /// <summary>
        /// Held only in a private field without [SerializeField], so snapshots exist at runtime
        /// only.
        /// </summary>
        public class PartCheckPointData
        {
            public Vector3 pos;
            public Quaternion rot;
            public Vector3 scale;
            public Connector connector;

            public PartCheckPointData(Vector3 Pos, Quaternion Rot, Vector3 Scale)
            {
                pos = Pos;
                rot = Rot;
                scale = Scale;
            }
        }

        public enum DestroyReason
        {
            Collision,
            Lava
        }
    }

    /// <summary>
    /// partJoints is private and unserialized, so it starts empty and fills only through
    /// ConnectPart and AddJoint. It holds joints made by this connector's ConnectPart and joints
    /// that other connectors registered pointing at this part.
    /// </summary>
    [Serializable]
      public class Connector
      {
        [SerializeField]
        private Rigidbody2D partRigidbody;
        private List<FixedJoint2D> partJoints = new List<FixedJoint2D>();

        /// <summary>
        /// Static, so a single delegate is shared by every Connector; it starts as a no-op so it
        /// can be invoked without a null check.
        /// </summary>
        public static Action<Part> PartWasBroken = delegate(Part part)
        {
        };

        public static Action<Part> JointWasBroken = delegate(Part part)
        {
        };
        public Rigidbody2D PartRigidbody { get => partRigidbody; }
        public List<FixedJoint2D> PartJoints { get => partJoints; }

        /// <summary>
        /// Registering a joint already in the list leaves a single entry.
        /// </summary>
        public void AddJoint(FixedJoint2D joint)
        {
            if (!partJoints.Contains(joint))
            {
                partJoints.Add(joint);
            }
        }

        /// <summary>
        /// подобные детали
        /// </summary>
        public bool IsNearSideParts(Part thisPart, Part otherPart)
        {
            // Compares only connector flags on facing sides, not positions or joints; for example,
            // thisPart with Left and otherPart with Right returns true wherever the parts are.
            if (
                (thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
                (thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
                (thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
                (thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same side test as IsNearSideParts, then returns true only when a joint
        /// actually links the two rigidbodies, found in either part's list.
        /// </summary>
        public bool IsNearParts(Part thisPart, Part otherPart)
        {
            if (
                (thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
                (thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
                (thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
                (thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)
                )
            {
                foreach (var joint in partJoints)
                {
                    // Unity reports destroyed joints and bodies as null, so links removed by
                    // DestroyAllJoints or broken by force are skipped.
                    if (
                            joint == null ||
                            joint.connectedBody == null ||
                            otherPart == null ||
                            otherPart.Connector == null ||
                            otherPart.Connector.PartRigidbody == null)
                        continue;

                    if (joint.connectedBody == otherPart.Connector.PartRigidbody)
                    {
                        return true;
                    }
                }

                // Joints that otherPart created target this part's rigidbody, so the reverse
                // direction is searched too.
                foreach (var joint in otherPart.Connector.PartJoints)
                {
                    if (joint == null || joint.connectedBody == null || partRigidbody == null)
                        continue;

                    if (joint.connectedBody == partRigidbody)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Проверить наличие неработающих коннекторов на деталях и корпусе 
        /// </summary>
        public bool CanConnectParts(Part thisPart, Part otherPart, PartProperties.PartConnectorSide side)
        {
            // Tests only the requested side; for example, Left needs thisPart's Left and
            // otherPart's Right connector. Returns false when either facing connector is missing
            // or when a live joint already links the two bodies in either direction.
            if (
                (side == PartProperties.PartConnectorSide.Left && thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
                (side == PartProperties.PartConnectorSide.Bottom && thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
                (side == PartProperties.PartConnectorSide.Right && thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
                (side == PartProperties.PartConnectorSide.Top && thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)
                )
            {
                foreach (var joint in partJoints)
                {
                    if (joint != null && joint.connectedBody == otherPart.Connector.PartRigidbody)
                    {
                        return false;
                    }
                }

                foreach (var joint in otherPart.Connector.PartJoints)
                {
                    if (joint != null && joint.connectedBody == partRigidbody)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// устанавливаем физическое соединение между рыгидбоди родительской детали и создаваемой,
        /// прорисовка соединителей
        /// </summary>
        public void ConnectPart(Part thisPart, Part otherPart)
        {
            // добавляем коннектор родительской детали к ригидбоди текущей детали
            FixedJoint2D joint = thisPart.gameObject.AddComponent<FixedJoint2D>();
            // The anchor is taken from the bodies' relative placement, so the joint holds the
            // parts where they currently sit.
            joint.autoConfigureConnectedAnchor = true;
            // A damping ratio of 1 is critical damping, so the joint spring settles without
            // oscillating.
            joint.frequency = RoverBuilder.Instance.JointStiffness;

            joint.dampingRatio = 1f;

            // устанавливаем общий вес для пределов жесткости соеденения
            joint.breakForce = (thisPart.Properties.BreakForce + otherPart.Properties.BreakForce) * 100f;

            // задаем ведомый РИгидбоди
            joint.connectedBody = otherPart.Connector.PartRigidbody;

            //добавляем новый джоинт в список джоинтов
            partJoints.Add(joint);
            // Registering the joint with the other part's connector makes the link visible from
            // both lists.
            otherPart.Connector.AddJoint(joint);
        }

        /// <summary>
        /// Destroys only joints that still have a connected body. The list is not cleared;
        /// destroyed entries later read as null and are skipped by the searches above.
        /// </summary>
        public void DestroyAllJoints()
        {
            foreach (FixedJoint2D joint in partJoints)
            {
                if (joint == null || joint.connectedBody == null) continue;

                UnityEngine.Object.Destroy(joint);
            }
        }
    }

    /// <summary>
    /// Класс описывает настраиваимые свойства для всех деталей (кроме корпуса)
    /// </summary>
    [Serializable]
    public class PartInfo
    {
        [SerializeField]
        private CoreDataShop.PartType type;
        [SerializeField]
        private bool isCabin;
        [SerializeField]
        private Vector2 moodResistance = Vector2.one;

        public CoreDataShop.PartType Type { get => type; set => type = value; }
        public bool IsCabin { get => isCabin; set => isCabin = value; }
        public Vector2 MoodResistance { get => moodResistance; set => moodResistance = value; }
    }
}
