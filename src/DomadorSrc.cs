// inimigo melhor preparado - domador
public class DomadorSrc : InimigoAdvSrc {
}
