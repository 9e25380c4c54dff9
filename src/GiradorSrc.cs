// inimigo melhor preparado - girador
public class GiradorSrc : InimigoAdvSrc {
}
