/*
 * Lists the kinds of token that script text can be split into.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    public enum TokenType {None, PuntoBoo, RectaBoo, Number, String, Operation, Variable, Separator, Function, PriorityOperator, Curve };
}
