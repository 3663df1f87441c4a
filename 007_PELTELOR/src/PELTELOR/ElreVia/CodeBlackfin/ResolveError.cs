namespace PELTELOR.ElreVia.CodeBlackfin
{
  /// <summary>
  /// The kind of the last jump whose label was out of reach (see UserErrorMessages).
  /// </summary>
  enum ResolveError
  {
    None,
    ConditionalError,
    UnconditionalLongError,
    UnconditionalShortError,
  }
}
