/*
 * Builds a hacking grid by cloning a template node into rows and columns under a parent transform,
 * then sets each node's starting state from the level's node list without animation. Creation is
 * skipped when the parent already has children, but states are refilled on every call.
 */
using Game.Terminal.Content;
using UnityEngine;

namespace Game.Terminal.Hacking
{
    public static class GridGenerator
    {
        public static void Generate(Transform gridTr, GameObject exampleNode, Level level, int numRows = 10, int numCols = 10)
        {

            CreateNodes(gridTr, exampleNode, numRows, numCols);
            FillNodeStates(gridTr, level, numRows, numCols);
        }

        private static void CreateNodes(Transform gridTr, GameObject exampleNode, int numRows, int numCols)
        {
            // The template is activated so its clones start active, and it is hidden again on both
            // exit paths.
            exampleNode.gameObject.SetActive(true);
            Vector3 startCols = new Vector3(0, 5.5f, 0);
            Vector3 nodeSize = new Vector3(1, -0.5f, 0);
            if (gridTr.childCount > 0)
            {
                Debug.Log("[HACKING MINI GAME] Grid already generated, skipping it");
                exampleNode.gameObject.SetActive(false);
                return;
            }

            Vector3 auxVec = Vector3.zero;

            for (int i = 0; i < numRows; ++i)
            {
                for (int j = 0; j < numCols; ++j)
                {
                    GameObject newNode = GameObject.Instantiate(exampleNode, gridTr, true);
                     
                    newNode.name = "Node" + i + "_" + j;

                     // A node at row i, column j lands at (j - i, 5.5 - 0.5i - 0.5j, 0). For
                     // example, 0_0 is at (0, 5.5), 0_1 at (1, 5), 1_0 at (-1, 5) and 1_1 at (0,
                     // 4.5), giving a diamond layout.
                     Vector3 spawnPos = startCols + auxVec;
                     var nodeComponent = newNode.GetComponent<Node>();
                     nodeComponent.SetLocalPosition(spawnPos);
                     // Order grows toward the bottom of the diamond: 0_0 gets 1 and 9_9 gets 100.
                     // Values can repeat, so 0_1 and 1_0 both get 2.
                     nodeComponent.SetSortingOrder((i+1) * (j+1));
                     auxVec.x += nodeSize.x;
                     auxVec.y += nodeSize.y;
                }

                auxVec.x = 0;
                auxVec.y = 0;
                startCols.x -= nodeSize.x;
                startCols.y += nodeSize.y;
            }

            exampleNode.gameObject.SetActive(false);
        }

        /// <summary>
        /// Child index i matches row i / numCols and column i % numCols because of creation order.
        /// The grid and level.nodes must each hold at least numRows * numCols entries.
        /// </summary>
        private static void FillNodeStates(Transform gridTr, Level level, int numRows, int numCols)
        {
            var nodeDescriptors = level.nodes;

            var i = 0;
            var total = numRows * numCols;
            while (i < total)
            {
                var node = gridTr.GetChild(i).GetComponent<Node>();
                var nodeState = nodeDescriptors[i].state;
                node.SetCurrentStateWithoutAnimation(nodeState);
                ++i;
            }
        }
    }
}
