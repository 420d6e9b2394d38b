// Stand-in for Rewired's ControllerMap, ActionElementMap and ControllerMapEnabler: the keys bound
// to actions in one category for one controller, and the rule sets that enable or disable maps.
using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>The element maps of one category on one controller; only enabled maps give input.</summary>
    public class ControllerMap
    {
        readonly List<ActionElementMap> _elementMaps;

        internal ControllerMap(int categoryId, Controller controller, List<ActionElementMap> elementMaps)
        {
            this.categoryId = categoryId;
            this.controller = controller;
            _elementMaps = elementMaps;
            enabled = true;
        }

        public int categoryId { get; }
        public Controller controller { get; }
        public bool enabled { get; set; }
        public IList<ActionElementMap> AllMaps { get { return _elementMaps.AsReadOnly(); } }

        /// <summary>Clears results, fills it with the button maps that match and returns how many did.</summary>
        public int GetButtonMapMatches(Predicate<ActionElementMap> predicate, List<ActionElementMap> results)
        {
            results.Clear();
            foreach (var element in _elementMaps) if (predicate(element)) results.Add(element);
            return results.Count;
        }
    }

    /// <summary>One key bound to an action, contributing to its positive or negative side.</summary>
    public class ActionElementMap
    {
        internal ActionElementMap(int actionId, KeyboardKeyCode key, Pole axisContribution)
        {
            this.actionId = actionId;
            keyboardKeyCode = key;
            this.axisContribution = axisContribution;
        }

        public int actionId { get; }
        public KeyboardKeyCode keyboardKeyCode { get; }
        public int elementIdentifierId { get { return (int)keyboardKeyCode; } }
        public string elementIdentifierName { get { return keyboardKeyCode.ToString(); } }
        public Pole axisContribution { get; }
        public AxisRange axisRange { get { return AxisRange.Full; } }
    }

    public enum Pole { Positive = 0, Negative = 1 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }

    /// <summary>Rule sets that enable or disable a player's maps by category when applied.</summary>
    public sealed class ControllerMapEnabler
    {
        readonly List<ControllerMap> _maps;

        internal ControllerMapEnabler(List<ControllerMap> maps) { _maps = maps; }

        public List<RuleSet> ruleSets { get; } = new List<RuleSet>();

        /// <summary>Runs the rules of every enabled rule set in order; a later rule wins over an earlier one.</summary>
        public void Apply()
        {
            foreach (var ruleSet in ruleSets)
            {
                if (!ruleSet.enabled) continue;
                foreach (var rule in ruleSet.rules)
                foreach (var map in _maps)
                    if (map.categoryId == rule.categoryId && rule.controllerSetSelector.Matches(map.controller)) map.enabled = rule.enable;
            }
        }

        /// <summary>A tagged, switchable set of rules.</summary>
        public class RuleSet
        {
            public bool enabled { get; set; }
            public string tag { get; set; }
            public List<Rule> rules { get; set; } = new List<Rule>();
        }

        /// <summary>Enables or disables the maps of a category on the selected controllers.</summary>
        public class Rule
        {
            public bool enable { get; set; }
            public int categoryId { get; set; }
            public ControllerSetSelector controllerSetSelector { get; set; }
        }
    }

    /// <summary>Which controllers a map enabler rule applies to; SelectAll's selects every one.</summary>
    public class ControllerSetSelector
    {
        public static ControllerSetSelector SelectAll() { return new ControllerSetSelector(); }

        internal bool Matches(Controller controller) { return controller != null; }
    }
}
