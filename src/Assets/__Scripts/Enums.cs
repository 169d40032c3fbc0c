/// <summary>
/// Enumerations for mail kind, colour pattern, destination and the element that bins compare.
/// </summary>
public enum TypeCourrier { LETTRE, COLIS, SEAU }

public enum MotifCourrier { ROUGE, BLEU, JAUNE }

public enum DestinationCourrier { A, B, C }

public enum elementCompare { NONE, MOTIF, DESTINATION }
