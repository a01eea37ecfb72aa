using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

/// <summary>
/// Класс для поиска пути от одной точки карту к другой и получения направления на след. точку пути.
/// Для работы класса нужно включить *NavMesh* для игрового объекта.
/// </summary>
namespace TPC_Controller.AI
{
    /// <summary>
    /// Finds a path across the nav mesh to a point and returns the direction toward the next
    /// waypoint. The path is rebuilt at most once per second; between rebuilds, waypoints the agent
    /// has reached are dropped.
    /// </summary>
    public class PathFinderHelper
    {
        List<Vector3> _path = new List<Vector3>();
        float _nextTimeUpdateNVPath = 0;
        float _distByNav = 0;
        Transform transOfAgent;
        bool _noDistWhenNoPath;
        bool _forceAddEndPoint = true;

        /// <summary>
        /// Дистанция до точки с учетом маршрута поиска по карте.
        /// </summary>
        public float DistByNav { get { return _distByNav; } }

        public bool ForceAddEndPoint { get { return _forceAddEndPoint; } set { _forceAddEndPoint = value; } }

        /// <param name="noDistWhenNoPath">Если парамерт == true, то в случае, если не найден путь к заданной точке - длина пути до точки будет равно 0, иначе - прямая дистанция до конечной точки(по умолчанию).</param>
        public PathFinderHelper(Transform agent, bool noDistWhenNoPath = false)
        {
            transOfAgent = agent;
            _noDistWhenNoPath = noDistWhenNoPath;
        }

        /// <summary>
        /// Получить направления движения агента.
        /// </summary>
        /// <param name="point">Конечная точка пути.</param>
        /// <returns>Направление движения агента.</returns>
        public Vector3 GetNavMoveDirectionToPoint(Vector3 point)
        {
            if (Time.time < _nextTimeUpdateNVPath)
            {
                if (CheckPathComplited())
                {
                    return (point - transOfAgent.position).normalized;
                }

                return (_path[0] - transOfAgent.position).normalized;
            }

            _path.Clear();
            _path.Clear();
            // Set to the straight-line distance first, so that without a path DistByNav is that
            // distance, or 0 when noDistWhenNoPath is set.
            _distByNav = Vector3.Distance(point, transOfAgent.position);
            if (_noDistWhenNoPath)
            {
                _distByNav = 0;
            }

            NavMeshPath result = new NavMeshPath();
            NavMeshHit hit;
            NavMeshHit hitAgent;
            // Both ends are snapped onto the nav mesh within 3 units, using area mask 1. If either
            // end is off the mesh, the path stays empty and the agent heads straight at the point.
            if (NavMesh.SamplePosition(point, out hit, 3, 1) && NavMesh.SamplePosition(transOfAgent.position, out hitAgent, 3, 1))
            {
                if (NavMesh.CalculatePath(hitAgent.position, hit.position, 1, result))
                {
                    // This rejects partial paths whose last corner stops 1 unit or more short of
                    // the snapped goal.
                    if (Vector3.Distance(result.corners[result.corners.Length - 1], hit.position) < 1)
                    {
                        // The agent's own position and its snapped position come first.
                        // CheckPathComplited drops them at once when they are within 1 unit, so
                        // only real waypoints remain.
                        _path.Add(transOfAgent.position);
                        _path.Add(hitAgent.position);
                        _path.AddRange(result.corners);
                        if(_forceAddEndPoint)
                        {
                            _path.Add(point);
                        }
                        RecalcPathLength();
                    }
                }
            }

            // The next rebuild is one second away, whether or not a path was found.
            _nextTimeUpdateNVPath = Time.time + 1;

            if (CheckPathComplited())
            {
                return (point - transOfAgent.position).normalized;
            }

            return (_path[0] - transOfAgent.position).normalized;
        }

        /// <summary>
        /// Drops every leading waypoint within 1 unit of the agent (squared distance under 1) and
        /// returns true once none are left. DistByNav is recomputed only if something was dropped.
        /// </summary>
        bool CheckPathComplited()
        {
            bool isPathChanged = false;
            while (_path.Count > 0 && (_path[0] - transOfAgent.position).sqrMagnitude < 1)
            {
                _path.RemoveAt(0);
                isPathChanged = true;
            }

            if (isPathChanged)
            {
                RecalcPathLength();
            }

            if (_path.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Measures the length from the agent through every remaining waypoint. For example, agent
        /// (0,0,0) with waypoints (3,0,0) and (3,4,0) gives 3 + 4 = 7.
        /// </summary>
        void RecalcPathLength()
        {
            Vector3 prevPoint = transOfAgent.position;
            _distByNav = 0;
            foreach (var point in _path)
            {
                _distByNav += Vector3.Distance(prevPoint, point);
                prevPoint = point;
            }
        }
    }
}
