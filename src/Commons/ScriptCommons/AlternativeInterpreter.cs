/*
 * Evaluates script statements one at a time against a shared variable dictionary. Eval(string)
 * runs ExtractTokens, then Eval(List) strips an optional "name =" prefix. SubEval reduces the
 * innermost parentheses, calling Function when a function name comes just before them, and
 * EasyEval reduces what remains by operator. Arithmetic works on doubles and PuntoBoo points, and
 * a comma between two numbers outside a function call builds a point. Function dispatches by name
 * to Draw geometry helpers, falls back to a caller-supplied parentPointCollection curve when the
 * curve argument is left out, and records drawn shapes in a Draw instance. Every computed number,
 * point, line, curve or string is copied into a Result* variable, each Eval publishes the drawn
 * points as ResultPointList, and Reset clears variables and drawing between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    using PuntoBoo = Draw.PuntoBoo;
    using Recta = Draw.Recta;

    /// <summary>
    /// Interprete de Scripts para Panacea
    /// </summary>
    public class AlternativeInterpreter
    {

        #region Metodos de Intérprete
        /// <summary>
        /// Inicializa el intérprete de scripts a los valores necesarios para ejecucion
        /// </summary>
        public void Reset()
        {
            List<Point> TempList = new List<Point>();
            PuntoBoo? PuntoTemp = null;
            double? DoubleTemp = null;


            SetValue("ResultPointList", TempList);
            SetValue("ResultPoint", PuntoTemp);
            SetValue("ResultDouble", DoubleTemp);

            // Clear empties the whole dictionary: user variables, the result keys and caller
            // inputs such as parentPointCollection, VV1 and VV2. The caller must store its inputs
            // again after Reset and before the next Eval.
            _Variables.Clear();
            // A fresh Draw instance means shapes recorded by DrawLine, DrawArc, Circulo or Elipse
            // before Reset are no longer part of the ResultPointList that Eval publishes.
            _dibujar = new Draw();
        }

        /// <summary>
        /// Este Metodo es para recuperar el valor de una variable desde dentro de un Script.
        /// </summary>
        /// <param name="Name">Esta es el nombre de la variable que se desea extraer</param>
        /// <returns>Pasa el valor de la variable que se desea sacar</returns>
        public object GetValue(string Name)
        {
            // Lookup order: a null name returns null before ContainsKey is reached, because
            // Dictionary throws ArgumentNullException on a null key. Next comes a stored variable,
            // then the built-in constant names; any other unknown name yields null.
            object result = null;

            // The dictionary is checked before the constants, so a script variable named Positive
            // or Interno hides the constant of that name. The constants are ints, and
            // GetTokenFromVar widens them to doubles. That is how ConSigno and Interno match the 1
            // and 2 that Angulo tests for, Positive and Negative act as sign arguments, and
            // Reverse and NotReverse act as the zero-or-not flag of Angulo and Angulo2R.
            if (Name == null)
                result = null;
            else if (_Variables.ContainsKey(Name))
                result = _Variables[Name];
            else if (Name == "ConSigno")
                result = 1;
            else if (Name == "Interno")
                result = 2;
            else if (Name == "Positive")
                result = 1;
            else if (Name == "Negative")
                result = -1;
            else if (Name == "Reverse")
                result = 1;
            else if (Name == "NotReverse")
                result = 0;
            return result;
        }

        /// <summary>
        /// Este Metodo te retorna el puntero al diccionario que contiene todas las variables.
        /// Los elementos de este diccionario pueden ser modificados desde afuera.
        /// </summary>
        public Dictionary<string, object> GetValues()
        {
            // Returns the live dictionary, not a copy. Entries the caller adds or changes are seen
            // by the next Eval, which is how inputs such as parentPointCollection, VV1 and VV2
            // reach scripts and how the Result* outputs are read back.
            return _Variables;
        }

        /// <summary>
        /// Este Metodo asigna de manera manual un valor a una variable del entorno
        /// </summary>
        /// <param name="Name">Nombre de la variable a asignar el valor</param>
        /// <param name="Value">Valor de la variable a la que se le desea dar un valor</param>
        public void SetValue(string Name, object Value)
        {
            // Adds the key or overwrites its value, and a null Name throws from the Dictionary.
            // Scripts (through Assignate), Function and the caller all write through here into one
            // namespace, so a script variable called ResultPoint is overwritten whenever a point
            // is computed.
            if (_Variables.ContainsKey(Name))
                _Variables[Name] = Value;
            else
                _Variables.Add(Name, Value);
        }

        /// <summary>
        /// Evalua la cadena que se le pasa
        /// </summary>
        /// <param name="Script">Cadena que se desea evaluar en intérprete</param>
        public void Eval(string Script)
        {
            // One statement per call: the whole string is tokenized first, then evaluated. An
            // empty or whitespace-only string gives no tokens but still refreshes ResultPointList,
            // and a null Script fails at Cadena.Length inside ExtractTokens.
            List<Token> Tokens = ExtractTokens(Script);
            Eval(Tokens);
        }

        #endregion

        /// <summary>
        /// These characters end a variable name in GetVariable, and each one also has its own case
        /// in ExtractFirstToken, so the default case never starts on one of them. '.' is not
        /// listed, which keeps dotted names such as dibujar.Recta in a single token.
        /// </summary>
        private readonly char[] SeparatorChars = new char[] { '+', '-', '/', '*', ',', '=', '(', ')', ' ', '\t', '\r' };
        #region Cosas
        /// <summary>
        /// A single store shared by script variables, caller inputs (parentPointCollection, VV1,
        /// VV2 and the objects handed to Estadistico) and the Result* outputs written during
        /// evaluation.
        /// </summary>
        private readonly Dictionary<string, object> _Variables = new Dictionary<string, object>();
        /// <summary>
        /// Accumulates the shapes drawn by DrawLine, DrawArc, Circulo and Elipse across every Eval
        /// until Reset replaces it. Eval copies its ListPointResult into ResultPointList after each
        /// statement.
        /// </summary>
        private Draw _dibujar = new Draw();
        #endregion

        /// <summary>
        /// Extrae los tokens de la cadena de comandos
        /// </summary>
        private List<Token> ExtractTokens(string Cadena)
        {
            List<Token> TokenList = new List<Token>();
            // Every pass removes at least one character: whitespace and the operator cases take
            // one, and GetNumber or GetVariable take at least the first, so the loop always ends.
            // Example: 'A = 2' gives Variable A, Operation '=', Number 2.
            while (Cadena.Length > 0)
            {
                Token Temp = ExtractFirstToken(Cadena, out Cadena);
                // Whitespace passes return null and are dropped here, so spaces never appear in
                // the token list.
                if (Temp != null)
                    TokenList.Add(Temp);
            }
            return TokenList;
        }

        /// <summary>
        /// Extrae la primera instruccion que encuentre en el texto
        /// </summary>
        /// <param name="cadena">La cadena de la que se extraera el primer token</param>
        /// <param name="subCadena">La cadena que no fue extraida</param>
        private Token ExtractFirstToken(string cadena, out string subCadena)
        {
            // cont is the start index handed to GetNumber and GetVariable. It is always 0, so both
            // scan from the first character of the remaining text.
            subCadena = cadena;
            Token TempToken = null;
            int cont = 0;
            // The first character alone picks the token kind. This index would throw on an empty
            // string; ExtractTokens only loops while text remains, and GetFunctionToken only
            // recurses when text follows the name.
            switch (subCadena[0])
            {
                // Whitespace produces no token; only the character is consumed and null is
                // returned.
                case ' ':
                case '\r':
                case '\t':
                    //Espacios, sin begin end
                    subCadena = subCadena.Substring(1);
                    break;


                // A digit starts a number, but a leading '.' does not, so '.5' falls to the
                // default case and is read as a variable name.
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    subCadena = GetNumber(subCadena, cont, out TempToken);
                    break;


                // Operators, including '=', become Operation tokens whose Value is the char
                // itself; the Find* predicates cast Value back to char. '-' is not marked as unary
                // here; EasyEval decides that from where the token sits.
                case '+':
                case '-':
                case '*':
                case '/':
                case '=':
                    TempToken = new Token();
                    TempToken.Type = TokenType.Operation;
                    TempToken.Value = subCadena[0];
                    subCadena = (subCadena.Length > 1) ? subCadena.Substring(1) : "";
                    break;

                // Commas become Separator tokens. Inside a function call ExtraeParametros splits
                // arguments on them; elsewhere EasyEval uses the first comma to build a point.
                case ',': //separador de parametros
                    TempToken = new Token();
                    TempToken.Type = TokenType.Separator;
                    TempToken.Value = subCadena[0];
                    subCadena = (subCadena.Length > 1) ? subCadena.Substring(1) : "";
                    break;
                // Parentheses become PriorityOperator tokens. GetFunctionToken also relies on this
                // type to tell a function call from a plain name.
                case '(':
                case ')':
                    TempToken = new Token();
                    TempToken.Type = TokenType.PriorityOperator;
                    TempToken.Value = subCadena[0];
                    subCadena = (subCadena.Length > 1) ? subCadena.Substring(1) : "";
                    break;
                default:
                    // Any other character is first tried as the start of a known function name.
                    // GetFunctionToken leaves TempToken null and the text untouched when no name
                    // is followed directly by a parenthesis, and the text is then read as a
                    // variable.
                    subCadena = GetFunctionToken(subCadena, ref TempToken);
                    if (TempToken == null)
                        subCadena = GetVariable(subCadena, cont, out TempToken);
                    break;
            }
            return TempToken;
        }
        /// <summary>
        /// Extrae un Token de tipo Variable
        /// </summary>
        /// <param name="subCadena">Subcadena que se le pasa</param>
        /// <param name="TempToken">Token extraido (parametro de salida)</param>
        /// <returns>Devuelve la subcadena con la parte de la variable removida</returns>
        private string GetVariable(string subCadena, int cont, out Token TempToken)
        {
            // Scans to the first separator character or to the end. Example: 'Ang1+2' yields
            // Variable 'Ang1' and leaves '+2'. A name may contain digits and dots, but any
            // separator, including a space, ends it.
            while (!IsSeparatorChars(subCadena[cont]))
            {
                cont++;
                if (cont >= subCadena.Length)
                    break;
            }
            TempToken = new Token();
            TempToken.Type = TokenType.Variable;
            // The variable token keeps the name string as its Value; GetTokenFromVar later
            // replaces it in place with the stored value.
            TempToken.Value = subCadena.Substring(0, cont);
            subCadena = (cont >= subCadena.Length) ? "" : subCadena.Substring(cont);
            return subCadena;
        }

        private string GetFunctionToken(string subCadena, ref Token TempToken)
        {

            // Every known name is tried in list order. A name counts only when it is a prefix of
            // the text and the very next token is a parenthesis, so a prefix of a longer name or
            // of a variable never matches. Example: for 'PuntoMedioCurva(C)', 'PuntoMedio' leaves
            // 'Curva(C)', whose first token is Variable 'Curva', so it is rejected;
            // 'PuntoMedioCurva' later leaves '(C)' and matches.
            foreach (string FunctionName in FunctionNames)
            {
                string To;
                Token TempFunctionNameToken = null;
                // The text must be longer than the name so that the recursive ExtractFirstToken
                // never receives an empty string. A name at the very end of the script is
                // therefore read as a variable.
                if (subCadena.StartsWith(FunctionName) && subCadena.Length > FunctionName.Length)
                {
                    // Recursion through ExtractFirstToken classifies whatever follows the name,
                    // and its leftover text in To is discarded. A space between the name and '('
                    // makes that token null, so 'Recta (A,B)' is not treated as a call.
                    TempFunctionNameToken = ExtractFirstToken(subCadena.Substring(FunctionName.Length), out To);
                    // Only an opening parenthesis passes this test, so a name followed directly
                    // by ')' stays a variable.
                    if (TempFunctionNameToken != null && FindOpenParentesis(TempFunctionNameToken))
                    {
                        // Only the name is removed after a match. Later names in the loop are then
                        // compared with text that starts at the parenthesis and cannot match, so
                        // the first matching name is the one kept.
                        subCadena = subCadena.Substring(FunctionName.Length);
                        TempToken = new Token();
                        TempToken.Type = TokenType.Function;
                        TempToken.Value = FunctionName;
                    }
                }


            }
            // When nothing matched the text comes back unchanged and TempToken stays null, which
            // tells ExtractFirstToken to fall back to GetVariable.
            return subCadena;
        }

        /// <summary>
        /// Extrae un Token de tipo Numero
        /// </summary>
        /// <param name="subCadena">Subcadena que se le pasa</param>
        /// <param name="TempToken">Token extraido (parametro de salida)</param>
        /// <returns>Devuelve la subcadena con la parte del numero removida</returns>
        private string GetNumber(string subCadena, int cont, out Token TempToken)
        {
            string DecimalSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            while ((subCadena[cont] >= '0' && subCadena[cont] <= '9') || subCadena[cont] == '.')
            {
                cont++;
                if (cont >= subCadena.Length)
                    break;
            }
            TempToken = new Token();
            TempToken.Type = TokenType.Number;
            TempToken.Value = Convert.ToDouble(subCadena.Substring(0, cont).Replace(".", DecimalSep));
            subCadena = (cont >= subCadena.Length) ? "" : subCadena.Substring(cont);
            return subCadena;

        }

        private bool IsSeparatorChars(char p)
        {
            bool result = false;
            foreach (var item in SeparatorChars)
            {
                // Returns true when p equals any entry of SeparatorChars. The loop keeps OR-ing
                // after a match, so it behaves like SeparatorChars.Contains(p).
                result |= p == item;
            }
            return result;
        }

        /// <summary>
        /// Evalua la cadena de Tokens que se le pasa
        /// </summary>
        /// <param name="Tokens">Instrucciones que se desean evaluar</param>
        private void Eval(List<Token> Tokens)
        {
            // An empty token list is not evaluated, but ResultPointList is still refreshed below.
            if (Tokens.Count != 0)
            {

                // A statement that starts with an operator is evaluated as a plain expression,
                // even if it contains '='. Its value is kept only through the Result* keys, as for
                // any statement without '='.
                if (Tokens[0].Type == TokenType.Operation)
                    SubEval(Tokens);
                else if (Tokens.Exists(FindEqual))
                {
                    // Any '=' makes the statement an assignment of the form name '=' expression:
                    // the first two tokens are dropped and the rest is evaluated. Example: 'A = 3
                    // * 2' gives tokens A, '=', 3, '*', 2; the expression evaluates to 6 and A
                    // receives the double 6.
                    Token Variable = Tokens[0];
                    Tokens.RemoveRange(0, 2);
                    Assignate(Variable, SubEval(Tokens));
                }
                else
                    SubEval(Tokens);
            }
            // Runs after every statement, even an empty one, so the caller always finds the
            // current drawing's points under ResultPointList.
            SetValue("ResultPointList", _dibujar.ListPointResult);
        }

        /// <summary>
        /// Assigna una varriable a una variable
        /// </summary>
        /// <param name="Variable">Variaable (left hand-side)</param>
        /// <param name="Valor">Valor de la variable</param>
        private void Assignate(Token Variable, Token Valor)
        {
            // A token still typed Variable and holding a name is looked up again through GetValue;
            // any other token's Value is stored as is. So A = 3 * 2 stores the double 6, and
            // A = PuntoBoo(1, 2) stores the point.
            if (Valor.Type == TokenType.Variable && Valor.Value is string)
                SetValue((string)Variable.Value, GetValue((string)Valor.Value));
            else
                SetValue((string)Variable.Value, Valor.Value);
        }

        /// <summary>
        /// Sub evalua la cadena de Tokens (busca funciones y parentecis que necesitan una evaluacion previa)
        /// </summary>
        /// <param name="Tokens">Lista de instrucciones que se desean evaluar</param>
        /// <returns>Token con el resultado de la evaluacion </returns>
        private Token SubEval(List<Token> Tokens)
        {
            // Reduces one parenthesised group per call, innermost and leftmost first, then calls
            // itself on the shorter list. Once no '(' remains, EasyEval finishes the flat
            // expression.
            if (Tokens.Exists(FindOpenParentesis))
            {
                // The first ')' in the list closes the innermost group, because no group can close
                // before it.
                Token CloseParentesis = Tokens.Find(FindCloseParentesis);


                if (CloseParentesis == null)
                {
                    Log.AddEntry("Falta al menos cerrar un paréntesis", LogType.Script, VerboseMode.Extended, false);
                }
                int indexI = Tokens.IndexOf(CloseParentesis); //CloseParentesis
                int indexOP = indexI - 1; //Abrir parentesis default
                while (Tokens[indexOP].Type != TokenType.PriorityOperator) indexOP--;     //Abrir parentesis realmente está antes, pero puede no estarlo
                // The tokens strictly between the parentheses are copied out, then the group
                // including both parentheses is removed. indexOP now points at the token that
                // followed the ')'.
                List<Token> TempList = Tokens.GetRange(indexOP + 1, indexI - indexOP - 1);
                Tokens.RemoveRange(indexOP, indexI - indexOP + 1);

                Token TempToken;

                // Chooses what replaces the group. With a Function token just before it, the
                // function's result replaces both the name and the group; otherwise the group's
                // own value is inserted where '(' was.
                if (indexOP > 0) //Si no estamos al inicio de la expresion
                {
                    if (Tokens[indexOP - 1].Type == TokenType.Function) //Si hay una función antes del parentesis
                    {
                        // Function receives the raw inner tokens, commas included, and splits them
                        // into arguments itself.
                        string FunctionName = (string)Tokens[indexOP - 1].Value;
                        Tokens.RemoveAt(indexOP - 1);
                        TempToken = Function(FunctionName, TempList);
                        Tokens.Insert(indexOP - 1, TempToken);
                    }
                    else
                    {
                        // A group with no function before it is evaluated on its own. Because
                        // EasyEval turns 'x , y' into a point, '(2, 3)' yields PuntoBoo(2, 3)
                        // here.
                        TempToken = EasyEval(TempList);
                        Tokens.Insert(indexOP, TempToken);
                    }
                }
                else
                {
                    TempToken = EasyEval(TempList);
                    Tokens.Insert(indexOP, TempToken);
                }
                // Worked example: Recta(P1, PuntoBoo(2,3)) tokenizes to Recta ( P1 , PuntoBoo ( 2
                // , 3 ) ). The first ')' closes '( 2 , 3', and Function('PuntoBoo') replaces
                // PuntoBoo(2,3) with a point. The next pass reduces Recta( P1 , point ) to a line
                // token, and the final EasyEval returns that single token.
                return SubEval(Tokens);
            }
            else
                return EasyEval(Tokens);
        }

        /// <summary>
        /// Evalua la cadena de Tokens facilmente (no puede contenr funciones ni parentesis)
        /// </summary>
        /// <param name="Tokens">Lista de Tokens a evaluar</param>
        /// <returns>Devuelve un Token con el resultado</returns>
        private Token EasyEval(List<Token> Tokens)
        {
            int TempIndex;
            Token TempToken;
            // Reduction order: a leading unary '-', then '*' and '/' from left to right, then '+'
            // and binary '-' from left to right, and last a comma that pairs two numbers into a point.
            // Each step rewrites the list and recurses until one token is left. Example: 2 + 3 * 4
            // becomes 2 + 12, then 14.
            if (Tokens[0].Type == TokenType.Operation)
            {
                // Only '-' may lead an expression, and it negates the token after it. Any other
                // leading operator, such as '+', makes EasyEval return null.
                if ((char)Tokens[0].Value == '-')
                {
                    Tokens[1] = NegateToken(Tokens[1]);
                    Tokens.RemoveAt(0);
                    return EasyEval(Tokens);
                }
                else
                    return null;
            }
            else if ((TempIndex = Tokens.FindIndex(FindMultiply)) >= 0 && Tokens.FindIndex(0, TempIndex, FindDivide) < 0)
            {
                // A sign written right after '*' is folded into the next operand before
                // multiplying: 3 * - 2 becomes 3 * -2, giving -6.
                if (Tokens[TempIndex + 1].Type == TokenType.Operation)
                {
                    Tokens[TempIndex + 2] = NegateToken(Tokens[TempIndex + 2]);
                    Tokens.RemoveAt(TempIndex + 1);
                }
                // The left operand, the operator and the right operand are replaced by the single
                // result token, placed at the left operand's position.
                TempToken = Multiply(Tokens[TempIndex - 1], Tokens[TempIndex + 1]);
                Tokens.RemoveRange(TempIndex - 1, 3);
                Tokens.Insert(TempIndex - 1, TempToken);
                return EasyEval(Tokens);
            }
            else if ((TempIndex = Tokens.FindIndex(FindDivide)) >= 0)
            {
                // Division folds a following sign the same way: 8 / - 2 becomes 8 / -2, giving -4.
                if (Tokens[TempIndex + 1].Type == TokenType.Operation)
                {
                    Tokens[TempIndex + 2] = NegateToken(Tokens[TempIndex + 2]);
                    Tokens.RemoveAt(TempIndex + 1);
                }
                TempToken = Divide(Tokens[TempIndex - 1], Tokens[TempIndex + 1]);
                Tokens.RemoveRange(TempIndex - 1, 3);
                Tokens.Insert(TempIndex - 1, TempToken);
                return EasyEval(Tokens);
            }
            else if ((TempIndex = Tokens.FindIndex(FindPlus)) >= 0 && !IsBinaryMinusBefore(Tokens, TempIndex))
            {
                if (FindMinus(Tokens[TempIndex + 1]))
                {
                    Tokens[TempIndex + 2] = NegateToken(Tokens[TempIndex + 2]);
                    Tokens.RemoveAt(TempIndex + 1);
                }
                // Addition replaces the three tokens with their sum; numbers add as doubles and
                // two points add as points.
                TempToken = Plus(Tokens[TempIndex - 1], Tokens[TempIndex + 1]);
                Tokens.RemoveRange(TempIndex - 1, 3);
                Tokens.Insert(TempIndex - 1, TempToken);
                return EasyEval(Tokens);
            }
            else
            {
                int foundExpectedIndex = Tokens.FindIndex(FindMinus);
                TempIndex = foundExpectedIndex;
                // A '-' right after a comma is a sign, not a subtraction. This step skips it, and
                // the separator step below negates the operand that follows.
                if (foundExpectedIndex >= 0 && Tokens[TempIndex - 1].Type != TokenType.Separator)
                {
                    // Binary subtraction: 7 - 2 leaves a single Number token 5.
                    if (FindMinus(Tokens[TempIndex + 1]))
                    {
                        Tokens[TempIndex + 2] = NegateToken(Tokens[TempIndex + 2]);
                        Tokens.RemoveAt(TempIndex + 1);
                    }
                    TempToken = Minus(Tokens[TempIndex - 1], Tokens[TempIndex + 1]);
                    Tokens.RemoveRange(TempIndex - 1, 3);
                    Tokens.Insert(TempIndex - 1, TempToken);
                    return EasyEval(Tokens);
                }
                else if ((TempIndex = Tokens.FindIndex(FindSeparator)) >= 0)
                {
                    // Reached only when no operator is left except signs after commas; the first
                    // comma pairs its two neighbours into a point. Example: 2 , - 3 has its sign
                    // folded to give 2 , -3, which becomes PuntoBoo(2, -3).
                    if (Tokens[TempIndex + 1].Type == TokenType.Operation)
                    {
                        Tokens[TempIndex + 2] = NegateToken(Tokens[TempIndex + 2]);
                        Tokens.RemoveAt(TempIndex + 1);
                    }
                    TempToken = new Token();
                    // Both neighbours must resolve to doubles; otherwise the new token is returned
                    // without Type or Value being set. The repeated GetTokenFromVar calls are
                    // harmless, because a token already resolved to Number is no longer typed
                    // Variable.
                    if (GetTokenFromVar(Tokens[TempIndex - 1]).Value is double && GetTokenFromVar(Tokens[TempIndex + 1]).Value is double)
                    {
                        TempToken.Value = new PuntoBoo((double)GetTokenFromVar(Tokens[TempIndex - 1]).Value, (double)GetTokenFromVar(Tokens[TempIndex + 1]).Value);
                        TempToken.Type = TokenType.PuntoBoo;
                        // A point built from a pair is also published as ResultPoint.
                        _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
                    }
                    // Tokens after the first pair are not read. Inside function arguments
                    // ExtraeParametros splits on commas before EasyEval sees them, so this branch
                    // only meets commas outside calls.
                    return TempToken;
                }
                else
                    return GetTokenFromVar(Tokens[0]);
            }
        }
        private bool IsBinaryMinusBefore(List<Token> Tokens, int Index)
        {
            // True when the first '-' before Index is a subtraction, not a sign after a comma.
            int MinusIndex = Tokens.FindIndex(0, Index, FindMinus);
            return MinusIndex > 0 && Tokens[MinusIndex - 1].Type != TokenType.Separator;
        }
        #region Operaciones
        private Token Minus(Token left, Token right)
        {
            // The left operand decides the type. A Number on the left treats the right side as a
            // double; a PuntoBoo on the left needs a PuntoBoo on the right, otherwise the token is
            // typed None. Each result goes to ResultDouble or ResultPoint, so those keys hold the
            // last intermediate value of that kind, not necessarily the statement's final value.
            Token TempToken = new Token();
            // Both operands are resolved from variables first, so a name and a literal combine the
            // same way.
            left = GetTokenFromVar(left);
            right = GetTokenFromVar(right);

            if (left.Type == TokenType.Number)
            {
                TempToken.Type = TokenType.Number;
                TempToken.Value = (double)left.Value - (double)right.Value;
                _Variables["ResultDouble"] = (double)TempToken.Value;
            }
            else if (left.Type == TokenType.PuntoBoo)
            {
                TempToken.Type = TokenType.PuntoBoo;
                if (left.Value is PuntoBoo && right.Value is PuntoBoo)
                {
                    TempToken.Value = (PuntoBoo)left.Value - (PuntoBoo)right.Value;
                    _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
                }
                else
                {
                    TempToken.Type = TokenType.None;
                }
            }
            return TempToken;
        }

        private Token Plus(Token left, Token right)
        {
            // Follows the same type rules and result writing as Minus, using addition.
            Token TempToken = new Token();
            left = GetTokenFromVar(left);
            right = GetTokenFromVar(right);

            if (left.Type == TokenType.Number)
            {
                TempToken.Type = TokenType.Number;
                TempToken.Value = (double)left.Value + (double)right.Value;
                _Variables["ResultDouble"] = (double)TempToken.Value;
            }
            else if (left.Type == TokenType.PuntoBoo)
            {
                TempToken.Type = TokenType.PuntoBoo;
                if (left.Value is PuntoBoo && right.Value is PuntoBoo)
                {
                    TempToken.Value = (PuntoBoo)left.Value + (PuntoBoo)right.Value;
                    _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
                }
                else
                {
                    TempToken.Type = TokenType.None;
                }
            }
            return TempToken;
        }

        private Token Divide(Token left, Token right)
        {
            // Accepts number / number, number / point and point / number, using the division
            // operators defined on PuntoBoo for the mixed cases. A zero divisor follows double
            // arithmetic, so 1 / 0 gives positive infinity. Any other pairing leaves the token
            // without Type or Value.
            Token TempToken = new Token();
            left = GetTokenFromVar(left);
            right = GetTokenFromVar(right);

            if (left.Type == TokenType.Number)
            {
                if (right.Type == TokenType.Number)
                {
                    TempToken.Type = TokenType.Number;
                    TempToken.Value = (double)left.Value / (double)right.Value;
                    _Variables["ResultDouble"] = (double)TempToken.Value;
                }
                else if (right.Type == TokenType.PuntoBoo)
                {
                    TempToken.Type = TokenType.PuntoBoo;
                    TempToken.Value = (double)left.Value / (PuntoBoo)right.Value;
                    _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
                }
            }
            else if (left.Type == TokenType.PuntoBoo)
            {
                TempToken.Type = TokenType.PuntoBoo;
                TempToken.Value = (PuntoBoo)left.Value / (double)right.Value;
                // SetValue here and the indexer used in the other branches store the key the same
                // way.
                SetValue("ResultPoint", (PuntoBoo)TempToken.Value);
            }
            return TempToken;
        }

        private Token Multiply(Token left, Token right)
        {
            // Accepts number * number, number * point and point * number; a point on the left
            // takes the right side as a double. Example: 2 * PuntoBoo(1, 3) uses PuntoBoo's
            // operator with the double on the left.
            Token TempToken = new Token();
            left = GetTokenFromVar(left);
            right = GetTokenFromVar(right);

            if (left.Type == TokenType.Number)
            {
                if (right.Type == TokenType.Number)
                {
                    TempToken.Type = TokenType.Number;
                    TempToken.Value = (double)left.Value * (double)right.Value;
                    _Variables["ResultDouble"] = (double)TempToken.Value;
                }
                else if (right.Type == TokenType.PuntoBoo)
                {
                    TempToken.Type = TokenType.PuntoBoo;
                    TempToken.Value = (double)left.Value * (PuntoBoo)right.Value;
                    _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
                }
            }
            else if (left.Type == TokenType.PuntoBoo)
            {
                TempToken.Type = TokenType.PuntoBoo;
                TempToken.Value = (PuntoBoo)left.Value * (double)right.Value;
                _Variables["ResultPoint"] = (PuntoBoo)TempToken.Value;
            }
            return TempToken;
        }
        #endregion
        private Token NegateToken(Token token)
        {
            // Numbers and points are negated in place, and the same token is returned. The negated
            // value is also published as ResultDouble or ResultPoint.
            if (token.Type == TokenType.Number)
            {
                // Assigning a new boxed double to token.Value leaves the box held in _Variables
                // untouched. PuntoBoo is a value type (it appears as PuntoBoo? in Reset), so
                // negating a point likewise leaves the stored variable unchanged.
                token.Value = -(double)token.Value;
                _Variables["ResultDouble"] = (double)token.Value;
            }
            else if (token.Type == TokenType.PuntoBoo)
            {
                token.Value = -(PuntoBoo)token.Value;
                _Variables["ResultPoint"] = (PuntoBoo)token.Value;
            }
            else if (token.Type == TokenType.Variable)
            {
                // A variable is resolved first and then negated by the recursive call. A name that
                // resolves to a line or a string comes back unnegated.
                token = GetTokenFromVar(token);
                token = NegateToken(token);
            }
            return token;
        }

        private Token GetTokenFromVar(Token token)
        {
            // Resolves a Variable token in place: Value becomes the stored object and Type follows
            // its runtime type. A double or int becomes Number, with ints widened to double;
            // PuntoBoo stays PuntoBoo; Recta becomes RectaBoo; string becomes String. Other
            // objects, such as a PointCollection, keep Type Variable but carry the object in
            // Value, which is how curves reach Function. Tokens of any other type are returned
            // unchanged.
            if (token.Type == TokenType.Variable)
            {
                // The same Token object is rewritten, so every list that shares it sees the
                // resolved value and loses the variable's name.
                token.Value = GetValue((string)token.Value);
                if (token.Value is double)
                {
                    token.Type = TokenType.Number;
                }
                else if (token.Value is int)
                {
                    token.Type = TokenType.Number;
                    // Widening lets the int constants from GetValue (ConSigno, Positive, Reverse
                    // and the rest) take part in double comparisons and arithmetic.
                    token.Value = Convert.ToDouble(token.Value);
                }
                else if (token.Value is PuntoBoo)
                {
                    token.Type = TokenType.PuntoBoo;
                }
                else if (token.Value is Recta)
                {
                    token.Type = TokenType.RectaBoo;
                }
                else if (token.Value is string)
                {
                    token.Type = TokenType.String;
                }
            }
            return token;
        }

        private List<object> ExtraeParametros(List<Token> Tokens)
        {

            // Splits a function's argument tokens at each comma, evaluates every piece with
            // EasyEval and returns the values in order. An empty list gives null, which Function
            // replaces with an empty list. Example: A , 2 * 3 yields [value of A, 6.0], and a
            // piece - 3 evaluates to -3 through the leading-minus rule.
            if (Tokens.Count > 0)
            {
                List<object> ObjectList = new List<object>();
                Token TempToken;
                int i;
                while ((i = Tokens.FindIndex(FindSeparator)) >= 0)
                {
                    // GetRange copies the list but not the tokens, so EasyEval reduces the copy
                    // while any variable token it resolves is still rewritten in place.
                    TempToken = EasyEval(Tokens.GetRange(0, i));
                    ObjectList.Add(TempToken.Value);
                    // Drops the piece and its comma; the piece after the last comma is handled
                    // once the loop ends.
                    Tokens.RemoveRange(0, i + 1);
                }
                TempToken = EasyEval(Tokens);
                ObjectList.Add(TempToken.Value);
                return ObjectList;

            }
            else
                return null;
        }
        #region Funciones Delegado
        #region Token
        /// <summary>
        /// Predicates for List.Find, FindIndex and Exists. The char casts rely on ExtractFirstToken
        /// storing a char in every Operation and PriorityOperator token, and the type test runs
        /// first, so number and variable tokens are never cast.
        /// </summary>
        static bool FindOpenParentesis(Token p) { if (p.Type == TokenType.PriorityOperator) { if ((char)p.Value == '(') { return true; } } return false; }
        static bool FindCloseParentesis(Token p) { if (p.Type == TokenType.PriorityOperator) { if ((char)p.Value == ')') { return true; } } return false; }
        static bool FindPlus(Token p) { if (p.Type == TokenType.Operation) { if ((char)p.Value == '+') { return true; } } return false; }
        static bool FindMinus(Token p) { if (p.Type == TokenType.Operation) { if ((char)p.Value == '-') { return true; } } return false; }
        static bool FindMultiply(Token p) { if (p.Type == TokenType.Operation) { if ((char)p.Value == '*') { return true; } } return false; }
        static bool FindDivide(Token p) { if (p.Type == TokenType.Operation) { if ((char)p.Value == '/') { return true; } } return false; }
        static bool FindEqual(Token p) { if (p.Type == TokenType.Operation) { if ((char)p.Value == '=') { return true; } } return false; }
        static bool FindSeparator(Token p) { if (p.Type == TokenType.Separator) { return true; } return false; }
        #endregion
        #endregion
        #region Funciones
        /// <summary>
        /// Invoca a las funciones
        /// </summary>
        /// <param name="NombreFuncion">Nombre de la Funcion que se desea invocar</param>
        /// <param name="Tokens">Parámetros que recibe la función.</param>
        /// <returns>Token con el resultado de la función.</returns>
        private Token Function(string NombreFuncion, List<Token> Tokens)
        {
            // Dispatches on the exact function name using the raw argument tokens. Many curve
            // functions start from a default PuntoBoo or PointCollection, so a failed check still
            // returns a typed token. Drawing cases leave the result unset and only record a shape
            // in _dibujar. After the switch, the result's type picks the Result* key that receives
            // it.
            Token result = new Token();
            List<object> Parametros;
            // The first argument's raw Value is saved before ExtraeParametros runs, because that
            // call removes tokens from the list and resolving a variable overwrites its Value. P
            // relies on this to learn the argument's variable name.
            object ObjectTemp = (Tokens.Count > 0) ? Tokens[0].Value : "";
            // An empty argument list comes back as null and is replaced here, so every case can
            // read Parametros.Count.
            Parametros = ExtraeParametros(Tokens) ?? new List<object>();
            switch (NombreFuncion)
            {
                #region MetodosPuntoBoo
                case "PuntoMedio":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    // Both arguments must be PuntoBoo. A point whose PuntoX and PuntoY are both 0
                    // is refused and logged, leaving the default PuntoBoo as the result.
                    if (Parametros.Count == 2)
                    {
                        if (Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo)
                            if (((PuntoBoo)Parametros[0]).PuntoX == 0 && ((PuntoBoo)Parametros[0]).PuntoY == 0 || ((PuntoBoo)Parametros[1]).PuntoX == 0 && ((PuntoBoo)Parametros[1]).PuntoY == 0)
                                Log.AddEntry("No se puede calcular, uno de los dos puntos es nulo: PuntoMedio(PuntoBoo punto1, PuntoBoo punto2)", LogType.Script, VerboseMode.Extended, false);
                            else
                                result.Value = Draw.PuntoBoo.PuntoMedio((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1]);
                        else
                            Log.AddEntry("Tipo de parametros incorrecto: PuntoMedio(PuntoBoo punto1, PuntoBoo punto2)", LogType.Script, VerboseMode.Extended, false);
                    }
                    else
                    {
                        Log.AddEntry("Número incorrecto de parametros: PuntoMedio(PuntoBoo punto1, PuntoBoo punto2)", LogType.Script, VerboseMode.Extended, false);
                    }
                    break;
                #endregion

                #region MetodosPointCollection
                // Curve functions share one pattern: a PointCollection given as the first argument
                // is used, and with no arguments the curve the caller stored under
                // parentPointCollection is used instead. An argument of any other type leaves the
                // default value, with no log entry.
                case "PuntoMedioCurva":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PuntoMedioCurva((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.PuntoMedioCurva(((PointCollection)_Variables["parentPointCollection"]));
                    break;


                case "RectaParalP":
                case "ParalelaPorPunto":
                    // Arguments may come in either order: if the first is not a Recta, the pair is
                    // read as (point, line). The casts throw if the types do not fit either order.
                    result.Type = TokenType.RectaBoo;
                    if (Parametros.Count > 1)
                        if (Parametros[0] is Recta)
                            result.Value = Draw.Recta.ParalelaPorPunto((Recta)Parametros[0], (PuntoBoo)Parametros[1]);
                        else
                            result.Value = Draw.Recta.ParalelaPorPunto((Recta)Parametros[1], (PuntoBoo)Parametros[0]);
                    else
                        Log.AddEntry("Número de parametros incorrecto: ParalelaPorPunto", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Both orders are checked explicitly here, so a type mismatch is logged rather
                // than thrown.
                case "SegundoPuntoParalela":
                    if (Parametros.Count > 1)
                        if (Parametros[0] is Recta && Parametros[1] is PuntoBoo)
                        {
                            result.Value = Draw.Recta.SegundoPuntoParalela(((Recta)Parametros[0]), ((PuntoBoo)Parametros[1]));
                            result.Type = TokenType.PuntoBoo;
                        }
                        else if (Parametros[1] is Recta && Parametros[0] is PuntoBoo)
                        {
                            result.Value = Draw.Recta.SegundoPuntoParalela(((Recta)Parametros[1]), ((PuntoBoo)Parametros[0]));
                            result.Type = TokenType.PuntoBoo;
                        }
                        else
                            Log.AddEntry("Parametros incorrecto: SegundoPuntoParalela", LogType.Script, VerboseMode.Extended, false);
                    else
                        Log.AddEntry("Número de parametros incorrecto: SegundoPuntoParalela", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Expects two lines and a number, in that order, and all three types are checked
                // before SegundoPuntoBisectriz is called.
                case "PuntoBisectriz":
                    if (Parametros.Count == 3 && Parametros[0] is Recta && Parametros[1] is Recta && Parametros[2] is double)
                    {
                        result.Value = Draw.Recta.SegundoPuntoBisectriz((Recta)Parametros[0], (Recta)Parametros[1], (double)Parametros[2]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: PuntoBisectriz", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Names starting with 'dibujar.' are aliases kept next to the short names. They
                // also appear in FunctionNames, so the tokenizer recognises them.
                case "DistanciaPaP":
                case "dibujar.PuntoBoo.DistanciaPaP":
                    if (Parametros.Count == 2 && Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo)
                    {
                        result.Value = Draw.PuntoBoo.DistanciaPaP((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: DistanciaPaP", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Perp and its aliases accept one or more arguments and use only the first point;
                // Perp1 below requires exactly one.
                case "Perp2":
                case "Perp":
                case "dibujar.PuntoBoo.Perp":
                    if (Parametros.Count > 0 && Parametros[0] is PuntoBoo)
                    {
                        result.Value = Draw.PuntoBoo.Perp((PuntoBoo)Parametros[0]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Perp2, Perp, dibujar.PuntoBoo.Perp", LogType.Script, VerboseMode.Extended, false);
                    break;
                case "Perp1":
                case "dibujar.PuntoBoo.Perp1":
                    if (Parametros.Count == 1 && Parametros[0] is PuntoBoo)
                    {
                        result.Value = Draw.PuntoBoo.Perp1((PuntoBoo)Parametros[0]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Perp1, dibujar.PuntoBoo.Perp1", LogType.Script, VerboseMode.Extended, false);
                    break;

                #endregion
                #region MetodosRecta
                // Several spellings map to the same intersection call, which needs exactly two
                // Recta arguments. Corte further down calls the same method without the type
                // check.
                case "interseccion":
                case "Intersecion":
                case "Interseccion":
                case "dibujar.Recta.interseccion":
                    if (Parametros.Count == 2 && Parametros[0] is Recta && Parametros[1] is Recta)
                    {
                        result.Value = Draw.Recta.interseccion((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: interseccion", LogType.Script, VerboseMode.Extended, false);
                    break;
                // The line and the point may be given in either order, and both orders are checked
                // before casting.
                case "RectaPerpPunto":
                case "RectaPerpP":
                case "dibujar.Recta.RectaPerpPunto":
                    if (Parametros.Count == 2 && (Parametros[0] is Recta && Parametros[1] is PuntoBoo || Parametros[1] is Recta && Parametros[0] is PuntoBoo))
                    {
                        if (Parametros[0] is Recta)
                            result.Value = Draw.Recta.RectaPerpPunto((Recta)Parametros[0], (PuntoBoo)Parametros[1]);
                        else
                            result.Value = Draw.Recta.RectaPerpPunto((Recta)Parametros[1], (PuntoBoo)Parametros[0]);
                        result.Type = TokenType.RectaBoo;
                    }
                    else
                        Log.AddEntry("Parametros incorrectos: RectaPerpPunto", LogType.Script, VerboseMode.Extended, false);
                    break;
                #endregion
                // Drawing cases record the shape in _dibujar and set no result, so no Result* key
                // is written; Eval later publishes the drawing as ResultPointList. DrawArc needs
                // exactly four points.
                case "dibujar.DrawArc":
                case "DrawArc":
                case "Arco":
                    if (Parametros.Count == 4 && Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo && Parametros[2] is PuntoBoo && Parametros[3] is PuntoBoo)
                        _dibujar.DrawArc((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (PuntoBoo)Parametros[2], (PuntoBoo)Parametros[3]);
                    else
                        Log.AddEntry("Número de parametros incorrecto: DrawArc, Arco", LogType.Script, VerboseMode.Extended, false);
                    break;

                case "dibujar.DrawLine":
                case "DrawLine":
                case "Linea":
                    if (Parametros.Count == 2 && Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo)
                        _dibujar.DrawLine((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1]);
                    else
                        Log.AddEntry("Número de parametros incorrecto: DrawLine, Linea", LogType.Script, VerboseMode.Extended, false);
                    break;


                // Builds a point from the first two arguments, which must both be doubles or the
                // casts throw; any extra arguments are ignored. PuntoBoo(2, 3) gives the same
                // point as the bare pair (2, 3).
                case "PuntoBoo":
                case "dibujar.PuntoBoo":
                    if (Parametros.Count > 1)
                    {
                        result.Value = new PuntoBoo((double)Parametros[0], (double)Parametros[1]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: PuntoBoo", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Builds a Recta through two points, both checked to be PuntoBoo.
                case "Recta":
                case "dibujar.Recta":
                    if (Parametros.Count == 2 && Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo)
                    {
                        result.Value = new Recta((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1]);
                        result.Type = TokenType.RectaBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Recta", LogType.Script, VerboseMode.Extended, false);
                    break;

                // P passes a single point through unchanged. It also marks the point by storing
                // the text 'Punto Usado' under '#' followed by the argument's variable name; for
                // example, P(A) stores key '#A'.
                case "P":
                    if (Parametros.Count == 1 && Parametros[0] is PuntoBoo)
                    {
                        result.Value = (PuntoBoo)Parametros[0];
                        result.Type = TokenType.PuntoBoo;
                        // ObjectTemp still holds the name because it was read before
                        // ExtraeParametros resolved the token to its point.
                        if (ObjectTemp is string)
                            SetValue("#" + (string)ObjectTemp, "Punto Usado");
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto o el parametro no es un punto: P", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Accepted forms: (curve), (curve, number), (number) with parentPointCollection,
                // and () with parentPointCollection. A second argument that is not a double throws
                // at the cast.
                case "MasALaDerecha":
                case "Anterior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            if (Parametros.Count == 1)
                                result.Value = Draw.MasDerecha((PointCollection)Parametros[0]);
                            else
                                result.Value = Draw.MasDerecha((PointCollection)Parametros[0], (double)Parametros[1]);
                        else if (Parametros[0] is double)
                            if (_Variables.ContainsKey("parentPointCollection"))
                                result.Value = Draw.MasDerecha((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.MasDerecha((PointCollection)_Variables["parentPointCollection"]);
                    break;
                // Mirrors MasALaDerecha using Draw.MasIzquierda, with the same four argument forms
                // and the same fallback to parentPointCollection.
                case "Posterior":
                case "MasALaIzquierda":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            if (Parametros.Count == 1)
                                result.Value = Draw.MasIzquierda((PointCollection)Parametros[0]);
                            else
                                result.Value = Draw.MasIzquierda((PointCollection)Parametros[0], (double)Parametros[1]);
                        else if (Parametros[0] is double)
                            if (_Variables.ContainsKey("parentPointCollection"))
                                result.Value = Draw.MasIzquierda((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.MasIzquierda((PointCollection)_Variables["parentPointCollection"]);
                    break;


                // Returns a curve. (curve, point) uses the given curve; any other first argument
                // is taken as the point and paired with parentPointCollection. When neither form
                // applies, the result stays an empty PointCollection.
                case "Desp":
                case "Despues":
                    result.Value = new PointCollection();
                    result.Type = TokenType.Curve;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection && Parametros.Count > 1)
                            result.Value = Draw.Despues((PointCollection)Parametros[0], (PuntoBoo)Parametros[1]);
                        else if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.Despues((PointCollection)_Variables["parentPointCollection"], (PuntoBoo)Parametros[0]);
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Desp, Despues", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Exactly three non-null arguments are required. A curve first means (curve,
                // point, point); otherwise the first two arguments are the bounding points on
                // parentPointCollection.
                case "Entre":
                    result.Value = new PointCollection();
                    result.Type = TokenType.Curve;
                    if (Parametros.Count == 3 && Parametros[0] != null && Parametros[1] != null && Parametros[2] != null)
                    {
                        if (Parametros[0] is PointCollection && Parametros.Count > 2)
                            result.Value = Draw.Entre((PointCollection)Parametros[0], (PuntoBoo)Parametros[1], (PuntoBoo)Parametros[2]);
                        else if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.Entre((PointCollection)_Variables["parentPointCollection"], (PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1]);
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Entre", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Accepts the same forms as Desp and calls Draw.Antes.
                case "Antes":
                    result.Value = new PointCollection();
                    result.Type = TokenType.Curve;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection && Parametros.Count > 1)
                            result.Value = Draw.Antes((PointCollection)Parametros[0], (PuntoBoo)Parametros[1]);
                        else if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.Antes((PointCollection)_Variables["parentPointCollection"], (PuntoBoo)Parametros[0]);
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Antes", LogType.Script, VerboseMode.Extended, false);
                    break;


                // MaxDistancia, MaxDistanciaSuperior, Superior and Inferior follow the curve
                // pattern: an explicit curve or, with no arguments, parentPointCollection;
                // otherwise the default point is returned.
                case "MaxDistancia":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.MaxDistancia((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.MaxDistancia((PointCollection)_Variables["parentPointCollection"]);
                    break;

                case "MaxDistanciaSuperior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.MaxDistanciaSuperior((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.MaxDistanciaSuperior((PointCollection)_Variables["parentPointCollection"]);
                    break;

                case "Superior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.Superior((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.Superior((PointCollection)_Variables["parentPointCollection"]);
                    break;

                case "Inferior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.Inferior((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.Inferior((PointCollection)_Variables["parentPointCollection"]);
                    break;

                // Fin and Inicial fall back to parentPointCollection whenever the first argument
                // is not a curve, not only when no arguments are given.
                case "Fin":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0 && Parametros[0] is PointCollection)
                        result.Value = Draw.Final((PointCollection)Parametros[0]);
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.Final((PointCollection)_Variables["parentPointCollection"]);
                    break;

                case "Inicial":

                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0 && Parametros[0] is PointCollection)
                        result.Value = Draw.Inicial((PointCollection)Parametros[0]);
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.Inicial((PointCollection)_Variables["parentPointCollection"]);
                    break;

                // Makes the same call as interseccion, but the arguments are cast without a type
                // check, so a non-Recta argument throws InvalidCastException.
                case "Corte":
                    if (Parametros.Count > 1)
                    {
                        result.Value = Draw.Recta.interseccion((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Corte", LogType.Script, VerboseMode.Extended, false);
                    break;

                // When the caller has stored points under VV1 and VV2, both are passed as extra
                // reference points to Draw.Recta.Horizontal; otherwise only the given point is
                // passed. The stored values are cast to PuntoBoo.
                case "Horiz":
                    if (Parametros.Count > 0)
                        if (_Variables.ContainsKey("VV1") && _Variables.ContainsKey("VV2"))
                        {
                            PuntoBoo PuntoTemp1 = (PuntoBoo)_Variables["VV1"];
                            PuntoBoo PuntoTemp2 = (PuntoBoo)_Variables["VV2"];
                            result.Value = Draw.Recta.Horizontal((PuntoBoo)Parametros[0], PuntoTemp1, PuntoTemp2);
                            result.Type = TokenType.RectaBoo;
                        }
                        else
                        {
                            result.Value = Draw.Recta.Horizontal((PuntoBoo)Parametros[0]);
                            result.Type = TokenType.RectaBoo;
                        }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Horiz", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Makes the same choice as Horiz, using VV1 and VV2 with Draw.Recta.Vertical.
                case "Vert":
                    if (Parametros.Count > 0)
                        if (_Variables.ContainsKey("VV1") && _Variables.ContainsKey("VV2"))
                        {
                            PuntoBoo PuntoTemp1 = (PuntoBoo)_Variables["VV1"];
                            PuntoBoo PuntoTemp2 = (PuntoBoo)_Variables["VV2"];
                            result.Value = Draw.Recta.Vertical((PuntoBoo)Parametros[0], PuntoTemp1, PuntoTemp2);
                            result.Type = TokenType.RectaBoo;
                        }
                        else
                        {
                            result.Value = Draw.Recta.Vertical((PuntoBoo)Parametros[0]);
                            result.Type = TokenType.RectaBoo;
                        }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Vert", LogType.Script, VerboseMode.Extended, false);
                    break;

                case "Angulo":
                    // Two lines give Draw.Angulo. A third argument of 1 or 2, which a script can
                    // write as ConSigno or Interno, selects AnguloConSigno or AnguloInterno. 'as
                    // double?' yields null for a non-double third argument, so both of those tests
                    // fail.
                    if (Parametros.Count == 2)
                    {
                        result.Value = Draw.Angulo((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else if (Parametros.Count == 3 && Parametros[2] as double? == 1)
                    {
                        result.Value = Draw.AnguloConSigno((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else if (Parametros.Count == 3 && Parametros[2] as double? == 2)
                    {
                        result.Value = Draw.AnguloInterno((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else if (Parametros.Count == 4 && Parametros[2] is double && Parametros[3] is double && Parametros[0] is Recta)
                    {
                        // Four-argument form: (line, line, sign, flag). The first line is
                        // reversed; a flag of 0 makes it the second operand of AnguloConSigno, and
                        // any other flag keeps it first. The sign then forces the result's sign by
                        // a shift of 360: with sign -1 an angle of 30 becomes -330, with sign 1 an
                        // angle of -30 becomes 330, and a sign of 0 leaves the angle as is.
                        double Signo = Convert.ToDouble(Parametros[2]);
                        double Angulo = 0;
                        Recta recta1, recta2;

                        Recta tempRecta = (Recta)Parametros[0];
                        // A new Recta with Punto2 and Punto1 swapped runs through the same two
                        // points in the opposite direction.
                        Recta tempRectaInvertida = new Recta(tempRecta.Punto2, tempRecta.Punto1);
                        // Convert.ToInt32 rounds a fractional flag to the nearest integer, so 0.4
                        // counts as 0.
                        if (Convert.ToInt32(Parametros[3]) == 0)
                        {
                            recta2 = tempRectaInvertida;
                            recta1 = (Recta)Parametros[1];
                        }
                        else
                        {
                            recta1 = tempRectaInvertida;
                            recta2 = (Recta)Parametros[1];
                        }
                        Angulo = Draw.AnguloConSigno(recta1, recta2);
                        if (Angulo > 0 && Signo < 0)
                        {
                            Angulo = -360.0 + Angulo;
                        }
                        else if (Angulo < 0 && Signo > 0)
                        {
                            Angulo = 360.0 + Angulo;
                        }
                        result.Type = TokenType.Number;
                        result.Value = Angulo;
                    }
                    else
                        Log.AddEntry("Paranetros incorrecto: Angulo", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Builds the two lines exactly as the four-argument Angulo does. With flag 0 the
                // signed angle is replaced by its supplement with the same sign (30 becomes 150,
                // -30 becomes -150). A sign of 0 then returns the absolute value, and any other
                // sign multiplies the angle (sign -1 turns 150 into -150). Other argument shapes
                // leave the result unset.
                case "Angulo2R":
                    if (Parametros.Count == 4 && Parametros[2] is double && Parametros[3] is double)
                    {
                        double Signo = Convert.ToDouble(Parametros[2]);
                        double Angulo = 0;
                        Recta recta1, recta2;

                        Recta tempRecta = (Recta)Parametros[0];
                        Recta tempRectaInvertida = new Recta(tempRecta.Punto2, tempRecta.Punto1);
                        if (Convert.ToInt32(Parametros[3]) == 0)
                        {
                            recta2 = tempRectaInvertida;
                            recta1 = (Recta)Parametros[1];
                        }
                        else
                        {
                            recta1 = tempRectaInvertida;
                            recta2 = (Recta)Parametros[1];
                        }
                        Angulo = Draw.AnguloConSigno(recta1, recta2);

                        if (Convert.ToInt32(Parametros[3]) == 0)
                            Angulo = Math.Sign(Angulo) * (180.0 - Math.Abs(Angulo));
                        if (Signo == 0)
                        {
                            Angulo = Math.Abs(Angulo);
                        }
                        else
                        {
                            Angulo *= Signo;
                        }
                        result.Type = TokenType.Number;
                        result.Value = Angulo;
                    }
                    break;

                // AnguloIzq takes exactly two arguments; the casts throw if either is not a Recta.
                case "AnguloIzq":
                    if (Parametros.Count == 2)
                    {
                        result.Value = Draw.AnguloIzq((Recta)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de paranetros incorrecto: AnguloIzq(RectaBoo recta1, RectaBoo recta2)", LogType.Script, VerboseMode.Extended, false);
                    break;

                // The NInflexion cases take (curve, N) or, with parentPointCollection set, just
                // (N). A mismatch is logged with the expected signature, and the default point is
                // returned.
                case "NInflexionDerecha":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 2)
                    {
                        if (Parametros[0] is PointCollection && Parametros[1] is double)
                            result.Value = Draw.NInflexionDerecha((PointCollection)Parametros[0], (double)Parametros[1]);
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): NInflexionDerecha(PointCollection bezier , double N)", LogType.Script, VerboseMode.Extended, false);
                        // This break leaves the switch once the two-argument form is handled, so
                        // the one-argument checks below are not reached.
                        break;
                    }
                    if (Parametros.Count == 1)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            if (Parametros[0] is double)
                                result.Value = Draw.NInflexionDerecha((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                            else
                                Log.AddEntry("Error en los parametros(no coinciden el tipo): NInflexionDerecha(double N)", LogType.Script, VerboseMode.Extended, false);
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para usar un solo parametro: NInflexionDerecha(double N)", LogType.Script, VerboseMode.Extended, false);
                    else
                        Log.AddEntry("Error en los parametros(debe recibir al menos uno): NInflexionDerecha(PointCollection bezier , double N) ; NInflexionDerecha(double N)", LogType.Script, VerboseMode.Extended, false);

                    break;

                // Accepts the same two forms as NInflexionDerecha and calls
                // Draw.NInflexionIzquierda.
                case "NInflexionIzquierda":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 2)
                        if (Parametros[0] is PointCollection && Parametros[1] is double)
                            result.Value = Draw.NInflexionIzquierda((PointCollection)Parametros[0], (double)Parametros[1]);
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): NInflexionIzquierda(PointCollection bezier , double N)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 1)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            if (Parametros[0] is double)
                                result.Value = Draw.NInflexionIzquierda((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                            else
                                Log.AddEntry("Error en los parametros(no coinciden el tipo): NInflexionIzquierda(double N)", LogType.Script, VerboseMode.Default, true);
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para usar un solo parametro: NInflexionIzquierda(double N)", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Accepts the same two forms and calls Draw.NInflexionInferior.
                case "NInflexionInferior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros != null)
                    {
                        if (Parametros.Count == 2)
                            if (Parametros[0] is PointCollection && Parametros[1] is double)
                                result.Value = Draw.NInflexionInferior((PointCollection)Parametros[0], (double)Parametros[1]);
                            else
                                Log.AddEntry("Error en los parametros(no coinciden los tipos): NInflexionInferior(PointCollection bezier , double N)", LogType.Script, VerboseMode.Extended, false);
                        else if (Parametros.Count == 1)
                            if (_Variables.ContainsKey("parentPointCollection"))
                                if (Parametros[0] is double)
                                    result.Value = Draw.NInflexionInferior((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                                else
                                    Log.AddEntry("Error en los parametros(no coinciden el tipo): NInflexionInferior(double N)", LogType.Script, VerboseMode.Default, true);
                            else
                                Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para usar un solo parametro: NInflexionInferior(double N)", LogType.Script, VerboseMode.Extended, false);
                    }
                    else
                        Log.AddEntry("Error en los parametros(debe recibir al menos uno): NInflexionInferior(PointCollection bezier , double N) ; NInflexionInferior(double N)", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Accepts the same two forms and calls Draw.NInflexionSuperior.
                case "NInflexionSuperior":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros != null)
                    {
                        if (Parametros.Count == 2)
                            if (Parametros[0] is PointCollection && Parametros[1] is double)
                                result.Value = Draw.NInflexionSuperior((PointCollection)Parametros[0], (double)Parametros[1]);
                            else
                                Log.AddEntry("Error en los parametros(no coinciden los tipos): NInflexionSuperior(PointCollection bezier , double N)", LogType.Script, VerboseMode.Extended, false);
                        else if (Parametros.Count == 1)
                            if (_Variables.ContainsKey("parentPointCollection"))
                                if (Parametros[0] is double)
                                    result.Value = Draw.NInflexionSuperior((PointCollection)_Variables["parentPointCollection"], (double)Parametros[0]);
                                else
                                    Log.AddEntry("Error en los parametros(no coinciden el tipo): NInflexionSuperior(double N)", LogType.Script, VerboseMode.Default, true);
                            else
                                Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para usar un solo parametro: NInflexionSuperior(double N)", LogType.Script, VerboseMode.Extended, false);
                    }
                    else
                        Log.AddEntry("Error en los parametros(debe recibir al menos uno): NInflexionSuperior(PointCollection bezier , double N) ; NInflexionSuperior(double N)", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Accepted forms: (curve, point, point, N); (curve, line, N, direction), where
                // direction 0 uses the line's Punto1 then Punto2 and any other value swaps them;
                // and (point, point, N) on parentPointCollection.
                case "NCorte":
                case "NPuntoCorte":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros != null)
                    {
                        if (Parametros.Count == 4)
                            if (Parametros[0] is PointCollection && Parametros[1] is PuntoBoo && Parametros[2] is PuntoBoo && Parametros[3] is double)
                                result.Value = Draw.NCorte((PointCollection)Parametros[0], (PuntoBoo)Parametros[1], (PuntoBoo)Parametros[2], (double)Parametros[3]);
                            else if (Parametros[0] is PointCollection && Parametros[1] is Recta && Parametros[2] is double && Parametros[3] is double)
                            {
                                PuntoBoo PuntoTemp1;
                                PuntoBoo PuntoTemp2;
                                // Equals(0d) compares the boxed double with zero, so only an exact
                                // 0 keeps the line's own point order.
                                if (Parametros[3].Equals(0d))
                                {
                                    PuntoTemp1 = ((Recta)Parametros[1]).Punto1;
                                    PuntoTemp2 = ((Recta)Parametros[1]).Punto2;
                                }
                                else
                                {
                                    PuntoTemp1 = ((Recta)Parametros[1]).Punto2;
                                    PuntoTemp2 = ((Recta)Parametros[1]).Punto1;
                                }

                                // In this form N is the third argument and the direction is the
                                // fourth.
                                result.Value = Draw.NCorte((PointCollection)Parametros[0], PuntoTemp1, PuntoTemp2, (double)Parametros[2]);
                            }
                            else
                                Log.AddEntry("Error en los parametros(no coinciden los tipos): NCorte(PointCollection bezier , PuntoBoo punto1, PuntoBoo punto2, int N)", LogType.Script, VerboseMode.Extended, false);
                        else if (Parametros.Count == 3)
                            if (_Variables.ContainsKey("parentPointCollection"))
                                if (Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo && Parametros[2] is double)
                                    result.Value = Draw.NCorte((PointCollection)_Variables["parentPointCollection"], (PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (double)Parametros[2]);
                                else
                                    Log.AddEntry("Error en los parametros(no coinciden el tipo): NCorte(PuntoBoo punto1, PuntoBoo punto2, int N", LogType.Script, VerboseMode.Extended, false);
                            else
                                Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para usarlo como primer parametro implicito: NCorte(PuntoBoo punto1, PuntoBoo punto2, int N", LogType.Script, VerboseMode.Extended, false);
                    }
                    else
                        Log.AddEntry("Error en los parametros(debe recibir al menos uno): NInflexionIzquierda(PointCollection bezier , double N) ; NInflexionIzquierda(double N)", LogType.Script, VerboseMode.Extended, false);
                    break;

                // The first inflexion on each side follows the curve pattern, using an explicit
                // curve or parentPointCollection.
                case "PrimeraInlexionDerecha":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraInlexionDerecha((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.PrimeraInlexionDerecha(((PointCollection)_Variables["parentPointCollection"]));
                    break;

                case "PrimeraInlexionIzquierda":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraInlexionIzquierda((PointCollection)Parametros[0]);
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.PrimeraInlexionIzquierda(((PointCollection)_Variables["parentPointCollection"]));
                    break;

                // The last right inflexion is found as the first right inflexion of the curve with
                // its points in reverse order.
                case "UltimaInlexionDerecha":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count > 0)
                    {
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraInlexionDerecha(((PointCollection)Parametros[0]).Reverse());
                    }
                    else if (_Variables.ContainsKey("parentPointCollection"))
                        result.Value = Draw.PrimeraInlexionDerecha(((PointCollection)_Variables["parentPointCollection"]).Reverse());
                    break;

                // Accepts exactly one curve, or no arguments when parentPointCollection is set; a
                // single argument that is not a curve is logged.
                case "PrimeraAproximacionDerecha":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraAproximacionDerecha((PointCollection)Parametros[0]);
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): PrimeraAproximacionDerecha(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.PrimeraAproximacionDerecha(((PointCollection)_Variables["parentPointCollection"]));
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: PrimeraAproximacionDerecha()", LogType.Script, VerboseMode.Extended, false);
                    break;

                case "PrimeraAproximacionIzquierda":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraAproximacionIzquierda((PointCollection)Parametros[0]);
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): PrimeraAproximacionIzquierda(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.PrimeraAproximacionIzquierda(((PointCollection)_Variables["parentPointCollection"]));
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: PrimeraAproximacionIzquierda()", LogType.Script, VerboseMode.Extended, false);
                    break;

                // The last approximations reuse the Primera functions on the reversed curve, as
                // UltimaInlexionDerecha does.
                case "UltimaAproximacionDerecha":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraAproximacionDerecha(((PointCollection)Parametros[0]).Reverse());
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): UltimaAproximacionDerecha(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.PrimeraAproximacionDerecha(((PointCollection)_Variables["parentPointCollection"]).Reverse());
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: UltimaAproximacionDerecha()", LogType.Script, VerboseMode.Extended, false);
                    break;

                case "UltimaAproximacionIzquierda":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraAproximacionIzquierda(((PointCollection)Parametros[0]).Reverse());
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): UltimaAproximacionIzquierda(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.PrimeraAproximacionIzquierda(((PointCollection)_Variables["parentPointCollection"]).Reverse());
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: UltimaAproximacionIzquierda()", LogType.Script, VerboseMode.Extended, false);
                    break;


                // Returns the curve's points in reverse order as a Curve token, which is published
                // as ResultCurve; arguments follow the PrimeraAproximacionDerecha forms.
                case "InvertirCurva":
                    result.Value = new PointCollection();
                    result.Type = TokenType.Curve;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = ((PointCollection)Parametros[0]).Reverse();
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): InvertirCurva(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = (((PointCollection)_Variables["parentPointCollection"])).Reverse();
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: InvertirCurva()", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Accepts the same argument forms and calls Draw.PrimeraInflexion.
                case "PrimeraInflexion":
                    result.Value = new PuntoBoo();
                    result.Type = TokenType.PuntoBoo;
                    if (Parametros.Count == 1)
                        if (Parametros[0] is PointCollection)
                            result.Value = Draw.PrimeraInflexion((PointCollection)Parametros[0]);
                        else
                            Log.AddEntry("Error en los parametros(no coinciden los tipos): PrimeraInflexion(PointCollection bezier)", LogType.Script, VerboseMode.Extended, false);
                    else if (Parametros.Count == 0)
                        if (_Variables.ContainsKey("parentPointCollection"))
                            result.Value = Draw.PrimeraInflexion(((PointCollection)_Variables["parentPointCollection"]));
                        else
                            Log.AddEntry("Debe inizializarse la variable <parentPointCollection> para no usar parametros: PrimeraInflexion()", LogType.Script, VerboseMode.Extended, false);
                    break;

                // The distance functions from here cast their arguments without type checks, in
                // the order (point, line) or (point, point, line), so a wrong type throws
                // InvalidCastException.
                case "DistanciaSupPaR":
                    if (Parametros.Count > 1)
                    {
                        result.Value = Draw.Recta.DistanciaSupPaR((PuntoBoo)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: DistanciaSupPaR", LogType.Script, VerboseMode.Extended, false);
                    break;
                case "DistanciaIzqPaR":
                    if (Parametros.Count > 1)
                    {
                        result.Value = Draw.Recta.DistanciaIzqPaR((PuntoBoo)Parametros[0], (Recta)Parametros[1]);
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: DistanciaIzqPaR", LogType.Script, VerboseMode.Extended, false);
                    break;
                case "DistanciaIzqPaPenR":
                    if (Parametros.Count > 2)
                    {
                        result.Value = Draw.Recta.DistanciaIzqPaPenR((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (Recta)Parametros[2]);
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: DistanciaIzqPaPenR", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Three arguments call the default DistanciaPaPenR. A fourth number, converted
                // with Convert.ToInt32, is passed as an extra integer argument.
                case "DistanciaPaPenR":
                    if (Parametros.Count == 3)
                    {
                        result.Value = Draw.Recta.DistanciaPaPenR((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (Recta)Parametros[2]);
                        result.Type = TokenType.Number;
                    }
                    else if (Parametros.Count == 4 && Parametros[0] is PuntoBoo && Parametros[1] is PuntoBoo && Parametros[2] is Recta && Parametros[3] is double)
                    {
                        result.Value = Draw.Recta.DistanciaPaPenR((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (Recta)Parametros[2], Convert.ToInt32(Parametros[3]));
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Parametros incorrecto: DistanciaIzqPaPenR", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Turns a number into at most 8 asterisks: the value is truncated toward zero and
                // its absolute value taken. Examples: 2.9 gives '**', -3.7 gives '***', and 12
                // gives eight asterisks. A non-double, NaN or infinite argument gives an empty
                // string.
                case "NumeroDeAstericos":
                    if (Parametros.Count > 0)
                    {
                        if ((Parametros[0] is double) && (!double.IsInfinity((double)Parametros[0])) && (!double.IsNaN((double)Parametros[0])))
                        {
                            int cantast = Math.Abs((int)Math.Truncate((double)Parametros[0]));
                            cantast = (cantast > 8) ? 8 : cantast;
                            result.Value = new string('*', cantast);
                        }
                        else
                        {
                            result.Value = "";
                        }
                        result.Type = TokenType.String;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: NumeroDeAsteriscos", LogType.Script, VerboseMode.Extended, false);
                    break;

                // The line and the point may come in either order, but only the first argument's
                // type is checked to pick the order. A third argument is converted with
                // Convert.ToInt32 and passed on.
                case "DistanciaPaR":
                    if (Parametros.Count > 1)
                    {
                        if (Parametros[0] is Recta && Parametros.Count == 2)
                            result.Value = Draw.Recta.DistanciaPuntoARecta((Recta)Parametros[0], (PuntoBoo)Parametros[1]);
                        else if (Parametros.Count == 2)
                            result.Value = Draw.Recta.DistanciaPuntoARecta((Recta)Parametros[1], (PuntoBoo)Parametros[0]);
                        else if (Parametros[0] is Recta && Parametros.Count == 3)
                            result.Value = Draw.Recta.DistanciaPuntoARecta((Recta)Parametros[0], (PuntoBoo)Parametros[1], Convert.ToInt32(Parametros[2]));
                        else if (Parametros.Count == 3)
                            result.Value = Draw.Recta.DistanciaPuntoARecta((Recta)Parametros[1], (PuntoBoo)Parametros[0], Convert.ToInt32(Parametros[2]));
                        result.Type = TokenType.Number;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: DistanciaPaR", LogType.Script, VerboseMode.Extended, false);
                    break;

                // Rotates the first argument, a Recta, by the second, a double, through
                // Recta.Girar; both are cast without a check.
                case "GirarRecta":
                case "GiraRecta":
                    if (Parametros.Count > 1)
                    {
                        result.Value = ((Recta)Parametros[0]).Girar((double)Parametros[1]);
                        result.Type = TokenType.RectaBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: GirarRecta", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Draws a circle from a centre point and a double; like the other drawing cases,
                // it sets no result.
                case "Circulo":
                    if (Parametros.Count > 1)
                    {
                        _dibujar.DrawCircle((PuntoBoo)Parametros[0], (double)Parametros[1]);
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Circulo", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Passes three points to Draw.CentroCirculo, and the result is a point.
                case "CentroCirculo":
                    if (Parametros.Count > 2)
                    {
                        result.Value = Draw.CentroCirculo((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (PuntoBoo)Parametros[2]);
                        result.Type = TokenType.PuntoBoo;
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: CentroCirculo", LogType.Script, VerboseMode.Extended, false);
                    break;
                // Passes three points and two doubles, in that order, to DrawEllipse; at least
                // five arguments are needed.
                case "Elipse":
                    if (Parametros.Count > 4)
                    {
                        _dibujar.DrawEllipse((PuntoBoo)Parametros[0], (PuntoBoo)Parametros[1], (PuntoBoo)Parametros[2], (double)Parametros[3], (double)Parametros[4]);
                    }
                    else
                        Log.AddEntry("Número de parametros incorrecto: Elipse", LogType.Script, VerboseMode.Extended, false);
                    break;

                case "Estadistico":
                    // Argument layout: a StadisticType, a MeasureValueType, then six blocks of N
                    // values each: measures, signs, maximums, minimums, decimal counts and round
                    // types. The count after the first two must be a multiple of six. Fewer than
                    // two arguments also fail this test, since (0 - 2) % 6 is -2.
                    if ((Parametros.Count - 2) % 6 != 0)
                    {
                        Log.AddEntry("Número de parametros incorrecto: Estadistico", LogType.Script, VerboseMode.Extended, false);
                        break;
                    }
                    List<Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ComplexMeasure> ComplexMeasures = new List<Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ComplexMeasure>();
                    // Objects like these cannot be written as script literals. They arrive as
                    // variables the caller stored, which GetTokenFromVar leaves typed Variable and
                    // ExtraeParametros passes through as their Value.
                    Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.StadisticType StadisticType = (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.StadisticType)Parametros[0];
                    Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureValueType MeasureType = (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureValueType)Parametros[1];
                    // Example with two measures: 14 arguments give NumParams = 2. For i = 1, the
                    // measure is argument 3, the sign 5, the maximum 7, the minimum 9, the decimal
                    // count 11 and the round type 13.
                    int NumParams = (Parametros.Count - 2) / 6;
                    for (int i = 0; i < NumParams; i++)
                    {
                        Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.CustomMeasureHelper Medida = (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.CustomMeasureHelper)Parametros[i + 2];
                        double Signo = (double)Parametros[i + NumParams + 2];
                        // VMax, VMin and NumDec are unboxed as double?, so each may be null or a
                        // double; any other type throws.
                        double? VMax = (double?)Parametros[i + NumParams * 2 + 2];
                        double? VMin = (double?)Parametros[i + NumParams * 3 + 2];
                        double? NumDec = (double?)Parametros[i + NumParams * 4 + 2];
                        Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.RoundType RoundType = (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.RoundType)Parametros[i + NumParams * 5 + 2];

                        // The sign and the decimal count become ints through Convert.ToInt32,
                        // which rounds to the nearest integer; a null NumDec stays null.
                        ComplexMeasures.Add(new Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ComplexMeasure() { Medida = Medida, Signo = Convert.ToInt32(Signo), VMax = VMax, VMin = VMin, NumDec = NumDec == null ? (int?)null : Convert.ToInt32(NumDec.Value), RoundType = RoundType });
                    }
                    result.Value = Draw.ComplexMeasure(StadisticType, MeasureType, ComplexMeasures);
                    // A double result is typed Number; any other value ComplexMeasure returns is
                    // typed String.
                    result.Type = (result.Value is double) ? TokenType.Number : TokenType.String;
                    break;
                // Reached for a name listed in FunctionNames that has no case here. The call is
                // logged and the result is returned as created.
                default:

                    Log.AddEntry("La función: " + NombreFuncion + ". No ha sido definida en el interprete de Scripts.", LogType.Script, VerboseMode.Default, true);

                    break;
            }
            // Publishes the result by type: Number to ResultDouble, PuntoBoo to ResultPoint, Curve
            // to ResultCurve, String to ResultString, RectaBoo to ResultLine.
            if (result.Type == TokenType.Number)
                SetValue("ResultDouble", (double)result.Value);
            else if (result.Type == TokenType.PuntoBoo)
                SetValue("ResultPoint", (PuntoBoo)result.Value);
            else if (result.Type == TokenType.Curve)
                SetValue("ResultCurve", result.Value);
            else if (result.Type == TokenType.String)
                SetValue("ResultString", result.Value);
            else if (result.Type == TokenType.RectaBoo)
                SetValue("ResultLine", result.Value);
            return result;
        }

        #endregion
        /// <summary>
        /// Every name that Function handles must be listed here; otherwise the tokenizer reads it
        /// as a variable and the call never reaches Function. Matching requires a parenthesis right
        /// after the name, so a shorter name never captures a longer one, such as Perp versus
        /// Perp1.
        /// </summary>
        private readonly string[] FunctionNames = new string[] {"dibujar.PuntoBoo.DistanciaPaP","DistanciaPaP",
															"dibujar.PuntoBoo.Perp1","Perp1",
															"Perp2","dibujar.PuntoBoo.Perp","Perp",
															"ParalelaPorPunto",
															"DistanciaPaR","dibujar.Recta.interseccion","interseccion","Intersecion",
															"Interseccion","dibujar.Recta.RectaPerpPunto","RectaPerpPunto","RectaPerpP",
															"dibujar.DrawArc","DrawArc","dibujar.DrawLine","DrawLine",
															"dibujar.PuntoBoo","PuntoBoo","dibujar.Recta","Recta","P",
															"Linea","Arco",
															"Angulo","Angulo2R",
															"AnguloIzq",
															"Antes","Anterior",
															"Inferior",
															"Entre","Fin",
															"Posterior",
															"Corte",
															"Superior",
															"Horiz",
															"Vert",
															"Inicial",
															"MaxDistancia","MaxDistanciaSuperior",
															"Desp","Despues",
															"NInflexionDerecha","NInflexionIzquierda","NInflexionInferior","NInflexionSuperior",
															"MasALaDerecha",
															"MasALaIzquierda",
															"PuntoCorte","NPuntoCorte","NCorte",
															"PuntoMedio",
															"PuntoMedioCurva",
															"PrimeraInlexionDerecha","UltimaInlexionDerecha","PrimeraInlexionIzquierda",
															"PrimeraAproximacionDerecha","PrimeraAproximacionIzquierda",
															"UltimaAproximacionDerecha","UltimaAproximacionIzquierda", 
															"InvertirCurva",
															"PrimeraInflexion",
															"DistanciaIzqPaR", 
															"DistanciaSupPaR",
															"DistanciaIzqPaPenR", 
															"RectaParalP",
															"DistanciaPaPenR",
															"NumeroDeAstericos",
															"GirarRecta","GiraRecta",
															"Circulo",
															"CentroCirculo",
															"Elipse",
															"SegundoPuntoParalela",
															"PuntoBisectriz",	
															"Estadistico"
														};

    }
    
}
