/*
 * Runs the current ability state: Awake gets it from a child AbilityInicializer, then FixedUpdate
 * and OnAnimatorMove are forwarded to it. Actions the state adds or removes go to every registered
 * handler and are kept in a list, so handlers added later still receive the current actions.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TPC_Controller {
  /// <summary> Главный класс контроллера, который
  /// отвечает за включение/выключение состояний и разрешение/запрет действий состояния </summary>
  public class TPCController : MonoBehaviour
  {
    #region [Fields]
    TPCAbstractAbility _currentState;

    List<ITPCActionsHandler> _handlers = new List<ITPCActionsHandler>();
    List<TPCAbstractAction> _avalibleActions = new List<TPCAbstractAction>();
    #endregion


    #region [Methods]
    public void AddHandler(ITPCActionsHandler handler)
    {
      _handlers.Add(handler);
      // Replays the actions already available, so a handler added after the state started still
      // gets them.
      foreach (var act in _avalibleActions) handler.AddTPCAction(act);
    }

    public void RemoveHandler(ITPCActionsHandler handler)
    {
      _handlers.Remove(handler);
    }
    /// <summary>
    /// Lets callers build the state before Unity's Awake. The null check keeps it from being built
    /// twice.
    /// </summary>
    public void Init() { Awake(); }

    private void Awake()
    {
      if (_currentState == null)
        SwitchState(GetComponentInChildren<AbilityInicializer>().Init(transform));
    }
    void SwitchState(TPCAbstractAbility newState)
    {
      _currentState = newState;
      // Wired before OnStart so actions added during OnStart reach the handlers.
      _currentState.OnActionAddedDelegate = AddTPCAction;
      _currentState.OnActionRemovedDelegate = RemoveTPCAction;
      _currentState.OnStart(); // Выполнить событие "Старт"
    }

    void AddTPCAction(TPCAbstractAction action)
    {
      foreach (var handler in _handlers) handler.AddTPCAction(action);
      _avalibleActions.Add(action);
    }

    void RemoveTPCAction(TPCAbstractAction action)
    {
      foreach (var handler in _handlers) handler.RemoveTPCAction(action);
      _avalibleActions.Remove(action);
    }

    void FixedUpdate()
    {
      _currentState.OnFixedUpdate(Time.fixedDeltaTime);
    }

    void OnAnimatorMove()
    {
      // The state receives the fixed step length as its delta here as well.
      _currentState.OnAnimatorMove(Time.fixedDeltaTime);

    }
    #endregion
  }
}
