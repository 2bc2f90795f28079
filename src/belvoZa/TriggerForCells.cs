/*
 * Forwards 2D trigger contact to the parent GameController, calling its replaceCell with
 * replacePlace on entry and on every stay callback while any collider overlaps.
 */
using UnityEngine;

namespace belvoZa
{
    public class TriggerForCells :MonoBehaviour
    {
        GameController gc;
        public ReplacePlace replacePlace;
        // Use this for initialization
        void Start()
        {
            gc = GetComponentInParent<GameController>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            gc.replaceCell(replacePlace);
        }
        private void OnTriggerStay2D(Collider2D other)
        {
            gc.replaceCell(replacePlace);
        }
    }
}
