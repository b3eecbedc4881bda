/*
 * Declares an empty sealed attribute class, EmbeddedAttribute, in Microsoft.CodeAnalysis.
 */
namespace Microsoft.CodeAnalysis;

using System;

sealed class EmbeddedAttribute : Attribute;
