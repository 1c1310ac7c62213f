/*
 * Runs a script line by line through one static interpreter, seeded with the caller's variables,
 * and returns the interpreter's values. Each processed line is logged. Any exception stops the
 * run, logs the failing line and returns false with whatever values the interpreter holds.
 */
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    /// <summary>
    /// Clase de Scrips
    /// </summary>
    public class Scripts
    {
        /// <summary>
        /// Creacion de la instancia de string
        /// </summary>
        static string _currentLine = "";
        static readonly AlternativeInterpreter Interpreter = new AlternativeInterpreter();

        /// <summary>
        /// Realiza el metodo Execute
        /// </summary>
        /// <param name="variables"></param>
        /// <param name="scriptText"></param>
        /// <param name="resultadoVariables"></param>
        /// <returns>
        /// Devuelve los resultados
        /// </returns>
        public static bool Execute(Dictionary<string, object> variables, string scriptText, out Dictionary<string, object> resultadoVariables)
        {
            Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw draw = new Draw();
            Draw.PuntoBoo puntoControl = new Draw.PuntoBoo();

            // Reset comes before the variables are set because the same static interpreter serves
            // every call.
            Interpreter.Reset();

            try
            {
                foreach (string key in variables.Keys)
                    Interpreter.SetValue(key, variables[key]);

                // Checked only after the variables are seeded; the catch block recognises this
                // exception by its parameter name and logs a separate message.
                if (scriptText == null) throw new ArgumentNullException("scriptText", "No se puede interpretar un script Nulo");


                foreach (string s in scriptText.Split('\n'))
                {
                    // Trim also strips the carriage return that Split leaves on text with \r\n
                    // line endings.
                    string linea = s.Trim();
                    _currentLine = linea;
                    if (linea.StartsWith("CONTROL")) //Le estamos diciendo que dibuje lo que tenga el punto de control
                    {
                        // The variable name is the text before the first '='. A CONTROL line
                        // without '=' makes Substring throw, and the run ends with false.
                        string puntoEnControl = linea.Substring(0, linea.IndexOf("="));
                        if (variables.ContainsKey(puntoEnControl))
                            puntoControl = (Draw.PuntoBoo)variables[puntoEnControl];
                        else
                            puntoControl = new Draw.PuntoBoo();
                        // The line is evaluated only when both coordinates are zero. A name
                        // missing from variables is tested against a new, empty point.
                        if (puntoControl.PuntoX == 0 && puntoControl.PuntoY == 0)
                        {
                            Interpreter.Eval(linea);
                        }
                    }

                    else if (_currentLine != "")
                    {
                        Interpreter.Eval(linea);
                    }
                    Log.AddEntry("Cadena: " + linea + " interpretada", LogType.Script, VerboseMode.Complete);
                }
                resultadoVariables = Interpreter.GetValues();
                return true;
            }
            catch (Exception ex)
            {
                if (ex is ArgumentNullException && ((ArgumentNullException)(ex)).ParamName == "scriptText")
                { Log.AddEntry("No se puede interpretar un script nulo", LogType.Script, VerboseMode.Default); }

                else { Log.AddEntry("Error: No se pudo interpretar la siguiente linea: " + _currentLine, LogType.Script, VerboseMode.Default); }
                resultadoVariables = Interpreter.GetValues();
                return false;
            }
        }
    }
}
