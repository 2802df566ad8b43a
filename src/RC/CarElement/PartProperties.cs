/*
 * Holds a part's stats and connector flags. SetProperty positions and parents the part, rotates
 * it, turns its connector flags to match the rotation, and then raises health and break force by
 * the part level that CoreData.gameMode returns. The part's Transform and Rigidbody are looked up
 * from the SpecialPhysics object on first use and cached.
 */
using UnityEngine;

namespace RC.CarElement
{
    [System.Serializable]
    public class PartProperties
    {
        public PartSpecialProperties SpecialProperties;
        public PartSpecialPhysics SpecialPhysics;

        [SerializeField] private tk2dSprite icon;
        [SerializeField] private float health = 100;
        [SerializeField] private float breakForce = 20;

        /// <summary>
        /// Added once per level: at level 3 with the defaults, health becomes 100 + 6 = 106 and
        /// break force becomes 20 + 4.5 = 24.5.
        /// </summary>
        [SerializeField] private float healthUpgradeStep = 2;
        [SerializeField] private float breakForceUpgradeStep = 1.5f;

        [SerializeField] private PartConnectors connectors;

        private Transform partTransform;
        private Rigidbody partRigidbody;

        public tk2dSprite Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public float Health
        {
            get { return health; }
            set { health = value; }
        }

        public float BreakForce
        {
            get { return breakForce; }
            set { breakForce = value; }
        }

        public float HealthUpgradeStep
        {
            get { return healthUpgradeStep; }
            set { healthUpgradeStep = value; }
        }

        public float BreakForceUpgradeStep
        {
            get { return breakForceUpgradeStep; }
            set { breakForceUpgradeStep = value; }
        }

        public PartConnectors Connectors
        {
            get { return connectors; }
            set { connectors = value; }
        }

        public Transform PartTransform
        {
            get
            {
                // Looked up on first access and cached; the setter can replace the cached value.
                if (partTransform == null)
                {
                    partTransform = SpecialPhysics.gameObject.transform;
                }

                return partTransform;
            }
            set { partTransform = value; }
        }

        public Rigidbody PartRigidbody
        {
            get
            {
                if (partRigidbody == null)
                {
                    partRigidbody = SpecialPhysics.gameObject.GetComponent<Rigidbody>();
                }

                return partRigidbody;
            }
            set { partRigidbody = value; }
        }

        public void SetProperty(Vector3 position, float rotatePosition, Transform parent, CoreDataShop.PartType partType)
        {
            PartTransform.position = position;
            PartTransform.parent = parent;
            rotatePart(rotatePosition);
            // Level 0 skips upgrading. upgradingPart adds to the current values, so each call with
            // a non-zero level raises them again.
            int partLevel = CoreData.gameMode.GetPartLevel(partType);
            if (partLevel != 0)
                upgradingPart(partLevel);
        }

        /// <summary>
        /// Sets an absolute Z rotation, then shifts the connector flags one place left for each
        /// whole 90 degrees. At 90, [Top,Right,Bottom,Left] becomes [Right,Bottom,Left,Top], so the
        /// new Top is the old Right. The cast truncates: 135 gives one shift, 270 gives three, and
        /// negative angles give none.
        /// </summary>
        private void rotatePart(float rotatePosition)
        {
            Quaternion currentRotation =
                Quaternion.Euler(new Vector3(0, 0, rotatePosition));
            PartTransform.rotation = currentRotation;

            bool[] currentConnections = new[]
                {connectors.Top, connectors.Right, connectors.Bottom, connectors.Left};
            for (int i = 0; i < (int)(rotatePosition / 90); i++)
            {
                bool temp = currentConnections[0];
                for (int d = 0; d < currentConnections.Length - 1; d++)
                {
                    currentConnections[d] = currentConnections[d + 1];
                }

                currentConnections[currentConnections.Length - 1] = temp;
            }


            connectors.Top = currentConnections[0];
            connectors.Right = currentConnections[1];
            connectors.Bottom = currentConnections[2];
            connectors.Left = currentConnections[3];
        }

        private void upgradingPart(int partLevel)
        {
            health += HealthUpgradeStep * partLevel;
            breakForce += BreakForceUpgradeStep * partLevel;
            SpecialProperties.UpgradeSpecialProperties(partLevel);
        }

        public enum PartConnectorSide
        {
            Top = 4,
            Bottom = 2,
            Left = 1,
            Right = 3
        }

        [System.Serializable]
        public struct PartConnectors
        {
            public bool Top;
            public bool Bottom;
            public bool Left;
            public bool Right;
        }
    }
}
