/*
 * Holds one named well's data as five parts (input, output, analysis, comparison and transform),
 * each created empty in the constructor. The column bindings in StatsColumnManager are paths that
 * start from these property names.
 */
using System;
using OxyPlot;

namespace AutoCorrelatorGUI.Model {
    public class Well {

        public Well(string title) {
            Title = title;
            Input = new Well_Input();
            Output = new Well_Output();
            Analysis = new Well_Analysis();
            Comparison = new Well_Comparison();
            Transform = new Well_Transform();
        }

        public string Title { get; private set; }

        public Well_Input Input { get; private set; }

        public Well_Output Output { get; private set; }

        public Well_Analysis Analysis { get; private set; }

        public Well_Comparison Comparison { get; private set; }

        public Well_Transform Transform { get; private set; }
    }
}
