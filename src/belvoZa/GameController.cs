/*
 * Drives a sliding-tile puzzle on a cellsInLine by cellsInLine board: one tracked finger either
 * drags a whole row or column, which snaps to the grid on release, or taps a cell, which turns it
 * and every cell of the same name by 90 degrees. Update routes the touch to raycast on Began,
 * initMoving then moving on Moved, and endOfMoving on Ended, which starts the snap or turn
 * coroutines. Each cell's CellInfo holds its row (curHLineNum) and column (curVLineNum), where
 * 1..cellsInLine is the visible zone and other values lie off the board. A dragged line moves
 * together with a second line cellsInLine rows or columns away, and replaceCell wraps the end
 * cells of both as they slide, counting wraps in offset. When every visible cell reports its
 * needed position, the level awards bones, records progress and analytics, and shows the level end
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace belvoZa
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Found by the CellsCamera tag; touches are raycast through it, and its orthographic size
        /// turns finger pixels into world units in moving.
        /// </summary>
        Camera cellsCamera;
        /// <summary>
        /// Axis of the current drag; it stays None until one Moved frame travels at least 2 pixels,
        /// and a release while still None is handled as a tap.
        /// </summary>
        private TypeOfMoving typeOfMoving;
        /// <summary>
        /// Every cell in the dragged row or column, on or off the board, sorted so index 0 is
        /// leftmost for a row and topmost for a column; replaceCell keeps that order as cells wrap.
        /// </summary>
        private List<Transform> listOfMovingCells = new List<Transform>();
        /// <summary>
        /// The line cellsInLine rows or columns away from the dragged one; it receives every step,
        /// wrap and snap the first list does.
        /// </summary>
        private List<Transform> listOfMovingCells_2 = new List<Transform>();
        public float speed = 0.02f;
        /// <summary>
        /// Cap on one frame's step in world units; a larger step is dropped, not clamped.
        /// </summary>
        public float maxSpeed = 2.0f;
        float rotationSpeed = 20f;
        /// <summary>
        /// Copy of the followed touch; Touch is a struct, so the phase change in Update only alters
        /// this copy.
        /// </summary>
        private Touch mainTouch;
        [HideInInspector]
        public float cellSize = 3.41f;
        public int cellsInLine = 3;
        /// <summary>
        /// Set on release and cleared when the snap or turn finishes; endOfLevel sets it again, so
        /// input stays off after the level is solved.
        /// </summary>
        public bool ignoreAllTouches;
        /// <summary>
        /// True while moveCells glides the lines to the grid, during which replaceCell returns
        /// without doing anything.
        /// </summary>
        private bool mustNotReplace;
        /// <summary>
        /// Set once a gesture's release has been handled, so Moved and Ended frames of the same
        /// touch are ignored until the next Began.
        /// </summary>
        bool ended;
        /// <summary>
        /// Row and column of the touched cell, or -1 when the touch did not start on a visible
        /// cell.
        /// </summary>
        int lineNum;
        int columnNum;
        public bool canRotate, canMove;
        /// <summary>
        /// Position of listOfMovingCells[0] when the drag axis was chosen; after the snap, the new
        /// head's displacement from it gives how far the line moved.
        /// </summary>
        Vector3 firstCellStartPosition = Vector3.zero;
        /// <summary>
        /// Net wraps done by replaceCell in this drag: +1 for each Top or Left wrap and -1 for each
        /// Bottom or Right wrap; added to the measured shift when renumbering.
        /// </summary>
        int offset;
        /// <summary>
        /// Reward handed to the Bones controller when the level is solved; also added to the
        /// current count for the analytics event.
        /// </summary>
        int bonesCountForLevelReached = 20;
        SocialShareComponent socialShareComponent;
        Bones bonesScript;

        void Start()
        {
            bonesScript = FindObjectOfType<Bones>();
            cellsCamera = GameObject.FindGameObjectWithTag("CellsCamera").GetComponent<Camera>();
            // SocialShareComponent and, at level end, LevelEnd are read from this same GameObject.
            socialShareComponent = GetComponent<SocialShareComponent>();
        }

        void Update()
        {
			// On Android and iOS players the Escape key fades out to the level select scene; this
			// runs before the ignoreAllTouches check, so it works even while input is locked.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) // Back button
			{
				if (Input.GetKeyDown (KeyCode.Escape)) 
				{
					if (SoundsControll.Instance) {
						SoundsControll.Instance.PlayButton ();
					}
					StartCoroutine (loadSelectLevelScene ());
					return;
				}
			}
            if (ignoreAllTouches)
                return;
            if (Input.touchCount > 0)
            {
                // Only the finger that began the gesture is followed. If touch 0 is another
                // finger, the stored touch is kept; a stored move is not replayed but ends the drag.
                if (mainTouch.fingerId == Input.GetTouch(0).fingerId)
                    mainTouch = Input.GetTouch(0);
                else if (mainTouch.phase == TouchPhase.Moved)
                    mainTouch.phase = TouchPhase.Ended;
                switch (mainTouch.phase)
                {
                    // Each new touch clears the previous gesture and records which visible cell,
                    // if any, is under the finger.
                    case TouchPhase.Began:
                        resetValues();
                        raycast();
                        break;
                    case TouchPhase.Moved:
                        // The first usable Moved frame only picks the axis and the lines; cells
                        // start moving on the frame after.
                        if (canMove)
                        {
                            // If player don't touching cell
                            if (lineNum == -1 || columnNum == -1 || ended)
                                break;
                            else
                                if (typeOfMoving == TypeOfMoving.None)
                                initMoving();
                            else
                                moving();
                        }
                        break;
                    case TouchPhase.Ended:
                        // Repeated Ended frames of a stored touch reach here while no coroutine is
                        // running; ended makes only the first of them count.
                        if (!ended)
                            endOfMoving();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on every Began; firstCellStartPosition is left as it was and is set again when the
        /// next drag axis is chosen.
        /// </summary>
        private void resetValues()
        {
            typeOfMoving = TypeOfMoving.None;
            lineNum = columnNum = -1;
            offset = 0;

            listOfMovingCells.Clear();
            listOfMovingCells_2.Clear();

            ended = false;
        }

        /// <summary>
        /// Leaves lineNum and columnNum at -1 unless the ray hits a Cell-tagged object inside rows
        /// and columns 1..cellsInLine, so off-board cells cannot be grabbed.
        /// </summary>
        private void raycast()
        {
            Ray ray = cellsCamera.ScreenPointToRay(mainTouch.position);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                if (hit.transform.tag == "Cell")
                {
                    CellInfo cell = hit.transform.GetComponent<CellInfo>();

                    if (cell.curHLineNum > cellsInLine || cell.curHLineNum <= 0 ||
                        cell.curVLineNum > cellsInLine || cell.curVLineNum <= 0)
                        return;

                    lineNum = cell.curHLineNum;
                    columnNum = cell.curVLineNum;
                }
            }
        }

        /// <summary>
        /// Chooses the axis from one frame's finger delta: under 2 pixels it leaves None so the
        /// next Moved frame tries again; otherwise the larger component wins, e.g. (5, -3) is
        /// horizontal, and ties such as (3, 3) go vertical.
        /// </summary>
        private void setTypeOfMoving()
        {
            Vector2 vectorOfMoving = mainTouch.deltaPosition;
            if (vectorOfMoving.magnitude < 2f)
                return;
            if (Mathf.Abs(vectorOfMoving.x) > Mathf.Abs(vectorOfMoving.y))
            {
                typeOfMoving = TypeOfMoving.Horizontal;
            }
            else
            {
                typeOfMoving = TypeOfMoving.Vertical;
            }
        }

        /// <summary>
        /// Scans every Cell-tagged object, on the board or off it, and keeps those whose row
        /// (horizontal) or column (vertical) matches; the list is re-sorted after each candidate,
        /// so it comes back ordered.
        /// </summary>
        private List<Transform> getCellsForMoving(int lineNum, int columnNum, TypeOfMoving type)
        {
            List<Transform> listOfCells = new List<Transform>();
            GameObject[] cells = GameObject.FindGameObjectsWithTag("Cell");

            for (int i = 0; i < cells.Length; i++)
            {
                var cell = cells[i].GetComponent<CellInfo>();

                switch (type)
                {
                    case TypeOfMoving.Vertical:
                        if (columnNum == cell.curVLineNum)
                        {
                            listOfCells.Add(cells[i].transform);
                        }
                        break;
                    case TypeOfMoving.Horizontal:
                        if (lineNum == cell.curHLineNum)
                        {
                            listOfCells.Add(cells[i].transform);
                        }
                        break;
                    default:
                        break;
                }
                sortCells(ref listOfCells, type);
            }
            return listOfCells;
        }

        /// <summary>
        /// Bubble sort by ascending column for a row and by ascending row for a column; only
        /// strictly greater pairs swap, so equal numbers keep their order, and None leaves the list
        /// untouched.
        /// </summary>
        private void sortCells(ref List<Transform> cells, TypeOfMoving type)
        {
            switch (type)
            {
                case TypeOfMoving.Horizontal:
                    for (int i = 0; i < cells.Count(); i++)
                    {
                        for (int j = cells.Count() - 1; j > i; j--)
                        {
                            if (cells[j - 1].GetComponent<CellInfo>().curVLineNum > cells[j].GetComponent<CellInfo>().curVLineNum)
                            {
                                Transform temp = cells[j - 1];
                                cells[j - 1] = cells[j];
                                cells[j] = temp;
                            }
                        }
                    }
                    break;
                case TypeOfMoving.Vertical:
                    for (int i = 0; i < cells.Count(); i++)
                    {
                        for (int j = cells.Count() - 1; j > i; j--)
                        {
                            if (cells[j - 1].GetComponent<CellInfo>().curHLineNum > cells[j].GetComponent<CellInfo>().curHLineNum)
                            {
                                Transform temp = cells[j - 1];
                                cells[j - 1] = cells[j];
                                cells[j] = temp;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// lineNum and columnNum come from the hit cell itself, so the first list holds at least
        /// that cell and index 0 exists.
        /// </summary>
        private void initMoving()
        {
            setTypeOfMoving();
            switch (typeOfMoving)
            {
                case TypeOfMoving.None:
                    break;
                case TypeOfMoving.Horizontal:
                    listOfMovingCells = getCellsForMoving(lineNum, columnNum, typeOfMoving);

                    // Lines past the midpoint pair with the line cellsInLine before them, the rest
                    // with the line cellsInLine after; for 3 the split is 3 / 2 + 3 % 2 = 2, so
                    // row 3 pairs with row 0 and rows 1 or 2 with rows 4 or 5.
                    if (lineNum > (cellsInLine / 2) + cellsInLine % 2)
                    {
                        listOfMovingCells_2 = getCellsForMoving(lineNum - this.cellsInLine, columnNum, typeOfMoving);
                    }
                    else
                    {
                        listOfMovingCells_2 = getCellsForMoving(lineNum + this.cellsInLine, columnNum, typeOfMoving);
                    }
                    firstCellStartPosition = listOfMovingCells[0].position;

                    break;
                case TypeOfMoving.Vertical:
                    listOfMovingCells = getCellsForMoving(lineNum, columnNum, typeOfMoving);

                    if (columnNum > (cellsInLine / 2) + cellsInLine % 2)
                    {
                        listOfMovingCells_2 = getCellsForMoving(lineNum, columnNum - this.cellsInLine, typeOfMoving);
                    }
                    else
                    {
                        listOfMovingCells_2 = getCellsForMoving(lineNum, columnNum + this.cellsInLine, typeOfMoving);
                    }
                    firstCellStartPosition = listOfMovingCells[0].position;

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The step is the finger's speed in world units per second times speed, since 2 ×
        /// orthographicSize / pixelHeight is one pixel's world height. E.g. orthographicSize 5,
        /// pixelHeight 1000, 10 px in 0.016 s: 0.01 × 10 / 0.016 = 6.25 units/s, × 0.02 = 0.125
        /// units this frame. Frames with zero deltaTime are skipped, which avoids dividing by zero.
        /// </summary>
        private void moving()
        {
            Vector3 moveDelta;
            if (mainTouch.deltaTime > Mathf.Epsilon)
            {
                if (typeOfMoving == TypeOfMoving.Horizontal)
                {
                    if (Mathf.Abs(mainTouch.deltaPosition.x) > 0f)
                    {
                        moveDelta = this.speed * mainTouch.deltaPosition.x * Vector3.right * 2f * cellsCamera.orthographicSize / (cellsCamera.pixelHeight * mainTouch.deltaTime);

                        // At speed 0.02 a step above 2 units means the finger moved faster than
                        // 100 world units per second; that frame moves nothing.
                        if (Mathf.Abs(moveDelta.x) > this.maxSpeed)
                        {
                            return;
                        }

                        // Both lists get the same step, so the paired line stays exactly
                        // cellsInLine lines away.
                        for (int i = 0; i < listOfMovingCells.Count; i++)
                            listOfMovingCells[i].transform.position += moveDelta;
                        for (int i = 0; i < listOfMovingCells_2.Count; i++)
                            listOfMovingCells_2[i].transform.position += moveDelta;
                    }
                }
                else
                if (typeOfMoving == TypeOfMoving.Vertical)
                {
                    if (Mathf.Abs(mainTouch.deltaPosition.y) > 0f)
                    {
                        // Same conversion on the y axis; pixelHeight is used for both axes, which
                        // matches a square pixel.
                        moveDelta = this.speed * mainTouch.deltaPosition.y * Vector3.up * 2f * cellsCamera.orthographicSize / (cellsCamera.pixelHeight * mainTouch.deltaTime);

                        if (Mathf.Abs(moveDelta.y) > this.maxSpeed)
                        {
                            return;
                        }

                        for (int i = 0; i < listOfMovingCells.Count; i++)
                            listOfMovingCells[i].transform.position += moveDelta;
                        for (int i = 0; i < listOfMovingCells_2.Count; i++)
                            listOfMovingCells_2[i].transform.position += moveDelta;
                    }
                }
            }
        }

        /// <summary>
        /// Input is locked from here until the snap or turn coroutine finishes, or until the
        /// empty-list branch below unlocks it.
        /// </summary>
        private void endOfMoving()
        {
            ignoreAllTouches = true;
            // If player don't move cells but end his touch
            if (typeOfMoving == TypeOfMoving.None && this.canRotate && lineNum != -1 && columnNum != -1)
            {
                // Every cell sharing the tapped cell's name turns together. Visible ones are drawn
                // above the board (3 and 4) and off-board ones below it (-1 and -2) while turning,
                // and RotateCell resets them to 0 and 1; each cell needs a first child holding a
                // SpriteRenderer.
                List<Transform> listOfRotatedCells = getCellsForRotate(lineNum, columnNum);
                for (int i = 0; i < listOfRotatedCells.Count; i++)
                {
                    float currentAngle = listOfRotatedCells[i].rotation.eulerAngles.z;
                    CellInfo tempCell = listOfRotatedCells[i].GetComponent<CellInfo>();

                    if (0 < tempCell.curHLineNum && tempCell.curHLineNum <= cellsInLine &&
                        0 < tempCell.curVLineNum && tempCell.curVLineNum <= cellsInLine)
                    {
                        listOfRotatedCells[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                        listOfRotatedCells[i].GetChild(0).GetComponentInChildren<SpriteRenderer>().sortingOrder = 4;
                    }
                    else
                    {
                        listOfRotatedCells[i].GetComponent<SpriteRenderer>().sortingOrder = -1;
                        listOfRotatedCells[i].GetChild(0).GetComponentInChildren<SpriteRenderer>().sortingOrder = -2;
                    }
                    StartCoroutine(RotateCell(listOfRotatedCells[i].transform, currentAngle));
                }
            }
            else
            {
                // Reached when the touch missed every visible cell, or on a tap when canRotate is
                // off; nothing moves, so the gesture ends here.
                if (listOfMovingCells.Count == 0)
                {
                    ignoreAllTouches = false;
                    ended = true;
                    return;
                }


                Transform firstCell = listOfMovingCells[0];

                // With an odd cell count centres sit on multiples of cellSize, so the head rounds
                // to the nearest one: x = 4.0 gives round(4.0 / 3.41) = 1, so 3.41. With an even
                // count centres sit half a cell off, so x is pushed outward half a cell, rounded
                // and pulled back: x = 2.0 gives round(3.705 / 3.41) = 1, so 3.41 − 1.705 = 1.705,
                // and x = -2.0 mirrors to -1.705.
                bool doubledCellsCount = (cellsInLine % 2 == 0);
                float targetPoint = 0f;

                switch (typeOfMoving)
                {
                    case TypeOfMoving.Horizontal:
                        if (doubledCellsCount)
                        {
                            targetPoint = Mathf.Round((firstCell.position.x + Mathf.Sign(firstCell.position.x) * this.cellSize * 0.5f) / cellSize) * cellSize -
                                  Mathf.Sign(firstCell.position.x) * this.cellSize * 0.5f;
                        }
                        else
                        {
                            targetPoint = Mathf.Round(firstCell.position.x / cellSize) * cellSize;
                        }
                        StartCoroutine(this.moveCells(targetPoint, firstCell));
                        break;
                    case TypeOfMoving.Vertical:
                        // Same snapping on the y axis.
                        if (doubledCellsCount)
                        {
                            targetPoint = Mathf.Round((firstCell.position.y + Mathf.Sign(firstCell.position.y) * this.cellSize * 0.5f) / cellSize) * cellSize -
                                  Mathf.Sign(firstCell.position.y) * this.cellSize * 0.5f;
                        }
                        else
                        {
                            targetPoint = Mathf.Round(firstCell.position.y / cellSize) * cellSize;
                        }
                        StartCoroutine(this.moveCells(targetPoint, firstCell));
                        break;
                    default:
                        break;
                }
            }
        }

        // Moving cell to the grid position
        IEnumerator moveCells(float targetPoint, Transform firstCell)
        {
            // Glides both lists at returnSpeed world units per second toward targetPoint, counting
            // the travelled distance in covered instead of reading positions back.
            float returnSpeed = 7;
            mustNotReplace = true;

            float covered = 0f;
            float distance;
            switch (typeOfMoving)
            {
                case TypeOfMoving.Horizontal:
                    // Measured from the head's current position; when the head already sits on the
                    // grid, distance is 0, Mathf.Sign(0) returns 1 and the loop below never runs.
                    distance = targetPoint - firstCell.position.x;
                    // The loop ends once the distance covered reaches or passes distance in its
                    // direction, so the last frame can overshoot; the exact placement below
                    // corrects it.
                    while (Mathf.Sign(distance) * (covered - distance) < 0f)
                    {
                        covered += Mathf.Sign(distance) * (Time.deltaTime * returnSpeed);
                        for (int i = 0; i < listOfMovingCells.Count; i++)
                            listOfMovingCells[i].transform.position = new Vector3(listOfMovingCells[i].transform.position.x + Mathf.Sign(distance) * (Time.deltaTime * returnSpeed),
                                                                                  listOfMovingCells[i].transform.position.y,
                                                                                  0);
                        for (int i = 0; i < listOfMovingCells_2.Count; i++)
                            listOfMovingCells_2[i].transform.position = new Vector3(listOfMovingCells_2[i].transform.position.x + Mathf.Sign(distance) * (Time.deltaTime * returnSpeed),
                                                                                    listOfMovingCells_2[i].transform.position.y,
                                                                                    0);
                        yield return null;
                    }
                    break;
                case TypeOfMoving.Vertical:
                    // Same glide on the y axis.
                    distance = targetPoint - firstCell.position.y;
                    while (Mathf.Sign(distance) * (covered - distance) < 0f)
                    {
                        covered += Mathf.Sign(distance) * (Time.deltaTime * returnSpeed);
                        for (int i = 0; i < listOfMovingCells.Count; i++)
                            listOfMovingCells[i].transform.position = new Vector3(listOfMovingCells[i].transform.position.x,
                                                                                  listOfMovingCells[i].transform.position.y + Mathf.Sign(distance) * (Time.deltaTime * returnSpeed),
                                                                                  0);
                        for (int i = 0; i < listOfMovingCells_2.Count; i++)
                            listOfMovingCells_2[i].transform.position = new Vector3(listOfMovingCells_2[i].transform.position.x,
                                                                                    listOfMovingCells_2[i].transform.position.y + Mathf.Sign(distance) * (Time.deltaTime * returnSpeed),
                                                                                    0);
                        yield return null;
                    }
                    break;
                default:
                    yield return null;
                    break;
            }


            mustNotReplace = false;

            // Finaly moving
            switch (typeOfMoving)
            {
                // Overwrites the glide's end with exact grid positions: the first list runs
                // rightward from targetPoint one cellSize apart.
                case TypeOfMoving.Horizontal:
                    for (int i = 0; i < listOfMovingCells.Count; i++)
                        listOfMovingCells[i].transform.position = new Vector3(targetPoint + i * cellSize,
                                                                              listOfMovingCells[i].transform.position.y,
                                                                              0);

                    for (int i = 0; i < listOfMovingCells_2.Count; i++)
                        listOfMovingCells_2[i].transform.position = new Vector3(targetPoint + (i + cellsInLine / 2) * cellSize,
                                                                              listOfMovingCells_2[i].transform.position.y,
                                                                              0);
                    break;
                case TypeOfMoving.Vertical:
                    // Vertically the first list runs downward from targetPoint with index 0 on
                    // top, matching the ascending row order from sortCells.
                    for (int i = 0; i < listOfMovingCells.Count; i++)
                        listOfMovingCells[i].transform.position = new Vector3(listOfMovingCells[i].transform.position.x,
                                                                              targetPoint - i * cellSize,
                                                                              0);
                    for (int i = 0; i < listOfMovingCells_2.Count; i++)
                        listOfMovingCells_2[i].transform.position = new Vector3(listOfMovingCells_2[i].transform.position.x,
                                                                              targetPoint - (i + cellsInLine / 2) * cellSize,
                                                                              0);
                    break;
                default:
                    break;
            }


            // firstCell is the head at release, which differs from the head stored at the start
            // when replaceCell wrapped cells; offset cancels that. E.g. a row dragged one cell
            // right with one Right wrap: the new head started one cell right of the old start and
            // moved one more, so the displacement is 2 cells, and 2 + (-1) = 1 column. Rows count
            // downward while y grows upward, so the vertical shift is negated.
            if (typeOfMoving == TypeOfMoving.Horizontal)
                editCurVHInCells(Mathf.RoundToInt(((firstCell.position.x - firstCellStartPosition.x) / cellSize)) + offset);
            if (typeOfMoving == TypeOfMoving.Vertical)
                editCurVHInCells(Mathf.RoundToInt(-((firstCell.position.y - firstCellStartPosition.y) / cellSize)) + offset);

            ignoreAllTouches = false;
            ended = true;
            if (SoundsControll.Instance)
            {
                SoundsControll.Instance.PlaySnap();
            }

            // endOfLevel locks input again when it succeeds, so play stops once the level is
            // solved.
            if (endOfLevel())
            {
                StartCoroutine(endOfLevelConfirmed());
            }
        }

        /// <summary>
        /// Adds the shift to column numbers for a row drag and to row numbers for a column drag, in
        /// both lists; e.g. val -2 moves a cell in column 3 to column 1.
        /// </summary>
        private void editCurVHInCells(int val)
        {
            for (int i = 0; i < listOfMovingCells.Count; i++)
            {
                switch (typeOfMoving)
                {
                    case TypeOfMoving.Horizontal:
                        listOfMovingCells[i].GetComponent<CellInfo>().curVLineNum += val;
                        break;
                    case TypeOfMoving.Vertical:
                        listOfMovingCells[i].GetComponent<CellInfo>().curHLineNum += val;
                        break;
                    default:
                        break;
                }
            }
            for (int i = 0; i < listOfMovingCells_2.Count; i++)
            {
                switch (typeOfMoving)
                {
                    case TypeOfMoving.Horizontal:
                        listOfMovingCells_2[i].GetComponent<CellInfo>().curVLineNum += val;
                        break;
                    case TypeOfMoving.Vertical:
                        listOfMovingCells_2[i].GetComponent<CellInfo>().curHLineNum += val;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Each frame turns a fixed fraction of the remaining angle (deltaTime × 20, about 0.33 at
        /// 60 fps) until within 0.1 degrees, then sets the exact z angle 90 degrees below the start
        /// and restores the drawing order to 0 and 1.
        /// </summary>
        IEnumerator RotateCell(Transform tr, float currentAngle)
        {
            Quaternion newRotation = Quaternion.AngleAxis(currentAngle - 90f, Vector3.forward);
            while (Quaternion.Angle(tr.rotation, newRotation) > 0.1f)
            {
                tr.rotation = Quaternion.Lerp(tr.rotation, newRotation, Time.deltaTime * rotationSpeed);
                yield return null;
            }
            tr.rotation = Quaternion.AngleAxis(currentAngle - 90f, Vector3.forward);
            tr.GetComponent<SpriteRenderer>().sortingOrder = 0;
            tr.GetChild(0).GetComponentInChildren<SpriteRenderer>().sortingOrder = 1;
            tr.GetComponent<CellInfo>().changeRotNum();
            // The tile and its copies turn in parallel; only the visible one ends the turn, so
            // touches come back and the end of the level is checked once.
            if (!getCellsInVisibleZone().Contains(tr))
                yield break;
            ignoreAllTouches = false;
            ended = true;
            if (SoundsControll.Instance)
            {
                SoundsControll.Instance.PlaySnap();
            }

            if (endOfLevel())
            {
                StartCoroutine(endOfLevelConfirmed());
            }
        }

        /// <summary>
        /// Finds the cell at the tapped row and column, then returns every Cell-tagged object whose
        /// GameObject name equals its name, itself included; cells are grouped by exact name only.
        /// </summary>
        private List<Transform> getCellsForRotate(int lineNum, int columnNum)
        {
            List<Transform> listOfCells = new List<Transform>();
            GameObject[] cells = GameObject.FindGameObjectsWithTag("Cell");

            string cellID = string.Empty;
            for (int i = 0; i < cells.Length; i++)
            {
                var curCell = cells[i].GetComponent<CellInfo>();

                if (columnNum == curCell.curVLineNum && lineNum == curCell.curHLineNum)
                {
                    cellID = cells[i].name;
                    break;
                }
            }

            // Find all cells with this target cell 
            for (int i = 0; i < cells.Length; i++)
            {
                if (cellID == cells[i].name)
                {
                    listOfCells.Add(cells[i].transform);
                }
            }


            return listOfCells;
        }

        /// <summary>
        /// Needs neededPosition() to hold for each visible cell; when it does, input is locked
        /// before returning true.
        /// </summary>
        private bool endOfLevel()
        {
            List<Transform> listOfCells = getCellsInVisibleZone();
            for (int i = 0; i < listOfCells.Count; i++)
            {
                var curCell = listOfCells[i].GetComponent<CellInfo>();
                if (!curCell.neededPosition())
                    return false;
            }
            ignoreAllTouches = true;
            return true;
        }

        /// <summary>
        /// Same visible-zone bounds as raycast and the tap branch of endOfMoving: rows and columns
        /// 1..cellsInLine inclusive.
        /// </summary>
        private List<Transform> getCellsInVisibleZone()
        {
            List<Transform> listOfCells = new List<Transform>();
            GameObject[] cells = GameObject.FindGameObjectsWithTag("Cell");

            for (int i = 0; i < cells.Length; i++)
            {
                var curCell = cells[i].GetComponent<CellInfo>();
                if (0 < curCell.curHLineNum && curCell.curHLineNum <= cellsInLine &&
                    0 < curCell.curVLineNum && curCell.curVLineNum <= cellsInLine)
                {
                    listOfCells.Add(cells[i].transform);
                }
            }

            return listOfCells;
        }

        /// <summary>
        /// Wraps both dragged lines by one cell while sliding. Bottom and Right move the head a
        /// full line length past the tail and shift the list left; Top and Left move the tail
        /// before the head and shift the list right. The moved cell is then numbered one past its
        /// new neighbour: a row at columns 0..4 wrapped Right sends the column-0 cell 5 × cellSize
        /// right, makes it last and gives it column 4 + 1 = 5. Both lists must hold at least one
        /// cell.
        /// </summary>
        public void replaceCell(ReplacePlace replacePlace)
        {
            if (mustNotReplace)
                return;

            Transform firstCell = listOfMovingCells[0];
            Transform lastCell = listOfMovingCells[listOfMovingCells.Count - 1];
            Transform firstCell_2 = listOfMovingCells_2[0];
            Transform lastCell_2 = listOfMovingCells_2[listOfMovingCells_2.Count - 1];

            // offset records each wrap so that moveCells can cancel the head change when it
            // renumbers: -1 when the head moves to the tail, +1 when the tail moves to the head.
            switch (replacePlace)
            {
                case ReplacePlace.Bottom:
                    firstCell.position = new Vector3(firstCell.position.x,
                                                    firstCell.position.y - cellSize * listOfMovingCells.Count, 0);

                    firstCell_2.position = new Vector3(firstCell_2.position.x,
                                                        firstCell_2.position.y - cellSize * listOfMovingCells_2.Count, 0);
                    offset -= 1;
                    break;
                case ReplacePlace.Top:
                    lastCell.position = new Vector3(lastCell.position.x,
                                                    lastCell.position.y + cellSize * listOfMovingCells.Count, 0);

                    lastCell_2.position = new Vector3(lastCell_2.position.x,
                                                      lastCell_2.position.y + cellSize * listOfMovingCells_2.Count, 0);
                    offset += 1;
                    break;
                case ReplacePlace.Left:
                    lastCell.position = new Vector3(lastCell.position.x - cellSize * listOfMovingCells.Count,
                                                     lastCell.position.y, 0);

                    lastCell_2.position = new Vector3(lastCell_2.position.x - cellSize * listOfMovingCells_2.Count,
                                                     lastCell_2.position.y, 0);
                    offset += 1;
                    break;
                case ReplacePlace.Right:
                    firstCell.position = new Vector3(firstCell.position.x + cellSize * listOfMovingCells.Count,
                                                    firstCell.position.y, 0);

                    firstCell_2.position = new Vector3(firstCell_2.position.x + cellSize * listOfMovingCells_2.Count,
                                                     firstCell_2.position.y, 0);
                    offset -= 1;
                    break;
                default:
                    break;
            }

            // The head cell is kept in firstCell before the shift overwrites its slot, so it can
            // be renumbered from the new tail and put last.
            if (replacePlace == ReplacePlace.Bottom || replacePlace == ReplacePlace.Right)
            {
                for (int i = 0; i < listOfMovingCells.Count - 1; i++)
                {
                    listOfMovingCells[i] = listOfMovingCells[i + 1];
                }
                if (replacePlace == ReplacePlace.Bottom)
                    firstCell.GetComponent<CellInfo>().curHLineNum =
                        listOfMovingCells[listOfMovingCells.Count - 1].GetComponent<CellInfo>().curHLineNum + 1;
                else
                    firstCell.GetComponent<CellInfo>().curVLineNum =
                        listOfMovingCells[listOfMovingCells.Count - 1].GetComponent<CellInfo>().curVLineNum + 1;
                listOfMovingCells[listOfMovingCells.Count - 1] = firstCell;


                for (int i = 0; i < listOfMovingCells_2.Count - 1; i++)
                {
                    listOfMovingCells_2[i] = listOfMovingCells_2[i + 1];
                }
                if (replacePlace == ReplacePlace.Bottom)
                    firstCell_2.GetComponent<CellInfo>().curHLineNum =
                        listOfMovingCells_2[listOfMovingCells_2.Count - 1].GetComponent<CellInfo>().curHLineNum + 1;
                else
                    firstCell_2.GetComponent<CellInfo>().curVLineNum =
                        listOfMovingCells_2[listOfMovingCells_2.Count - 1].GetComponent<CellInfo>().curVLineNum + 1;
                listOfMovingCells_2[listOfMovingCells_2.Count - 1] = firstCell_2;
            }
            else
            {
                // Mirror of the branch above: the tail cell is kept in lastCell, the list shifts
                // right, and it is numbered one before the new head.
                for (int i = listOfMovingCells.Count - 1; i >= 1; i--)
                {
                    listOfMovingCells[i] = listOfMovingCells[i - 1];
                }
                if (replacePlace == ReplacePlace.Top)
                    lastCell.GetComponent<CellInfo>().curHLineNum =
                        listOfMovingCells[0].GetComponent<CellInfo>().curHLineNum - 1;
                else
                    lastCell.GetComponent<CellInfo>().curVLineNum =
                        listOfMovingCells[0].GetComponent<CellInfo>().curVLineNum - 1;
                listOfMovingCells[0] = lastCell;


                for (int i = listOfMovingCells_2.Count - 1; i >= 1; i--)
                {
                    listOfMovingCells_2[i] = listOfMovingCells_2[i - 1];
                }
                if (replacePlace == ReplacePlace.Top)
                    lastCell_2.GetComponent<CellInfo>().curHLineNum =
                        listOfMovingCells_2[0].GetComponent<CellInfo>().curHLineNum - 1;
                else
                    lastCell_2.GetComponent<CellInfo>().curVLineNum =
                        listOfMovingCells_2[0].GetComponent<CellInfo>().curVLineNum - 1;
                listOfMovingCells_2[0] = lastCell_2;
            }
        }

        /// <summary>
        /// The scene name must parse as an integer or Convert.ToInt32 throws. Analytics reports the
        /// current bones plus the reward before the reward is applied, and the screenshot and menu
        /// wait until the Bones controller stops running.
        /// </summary>
        IEnumerator endOfLevelConfirmed()
        {
            Scene scene = SceneManager.GetActiveScene();
            Achievements.SetLevelReached(System.Convert.ToInt32(scene.name));

            // Analytics
            string nameOfEvent = "LevelEnd";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("level", "Level_" + SceneManager.GetActiveScene().name);
            param.Add("time", Time.timeSinceLevelLoad);
            param.Add("earned_bones", bonesScript.GetBones() + bonesCountForLevelReached);
            Analytics.CustomEvent(nameOfEvent, param);


            LevelEnd levelEnd = GetComponent<LevelEnd>();
            levelEnd.EnableBonesParticle();
            bonesScript.SetNewBones(bonesCountForLevelReached);
            while (bonesScript.IsRun())
            {
                yield return null;
            }

            socialShareComponent.TakeScreenshot();
            levelEnd.ShowMenu();
        }

        IEnumerator loadSelectLevelScene()
        {
            // Waits the fade time that beginFade(1) returns before loading, so the fade completes
            // before the scene changes.
            float fadeTime = GameObject.Find("ScenesFadeController").GetComponent<ScenesFading>().beginFade(1);
            yield return new WaitForSeconds(fadeTime);
            SceneManager.LoadScene("Select level");
        }
    }
}
